/*
 * Refreshes inventory button highlights whenever this object becomes enabled.
 */
using UnityEngine;

public class UpdateAnimatorInventory : MonoBehaviour {
	void OnEnable () {
		Debug.Log ("On Enable " + gameObject.name);
		UIControl.Instance.UpdateBlockSelected ();
	}
}
