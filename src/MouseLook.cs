/*
 * Turns its object with the mouse or the touch pad; disabled while the player is locked.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour {
}
