/*
 * A touch area of the screen (the joystick, the jump pad, the look pad): whether a finger presses
 * it, where, whether it was tapped (to build) or held (to dig). touchZone is the area it answers
 * to; noTouchZone are areas it ignores.
 */
using UnityEngine;

public class TouchScroll : MonoBehaviour {
	public Rect touchZone;
	public Rect[] noTouchZone;

	public bool getPressed() {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Finger position on the screen.
	/// </summary>
	public Vector2 getPosition() {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Finger position inside touchZone, scaled to the zone's reference size.
	/// </summary>
	public Vector2 getPositionRedimecionada() {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// True once when the area was tapped.
	/// </summary>
	public bool getClick() {
		throw new System.NotImplementedException();
	}

	public Vector2 getClickPosition() {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// True while a finger is held still on the area, which digs.
	/// </summary>
	public bool getExcavar() {
		throw new System.NotImplementedException();
	}
}
