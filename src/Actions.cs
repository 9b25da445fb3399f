/*
 * Callback signatures for fades, confirmations, block picks, movement reports, screenshots and
 * parameterless actions.
 */
using UnityEngine;
public delegate void FadeCallBack();
public delegate void ConfirmAction();
public delegate void BlockSelection(Block block);
public delegate void ReportMovement(float distance);
public delegate void CallBackScreenShot(Texture2D screenshot);
public delegate void Action();
