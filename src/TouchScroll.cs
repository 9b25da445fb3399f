/*
 * A touch area of the screen (the joystick, the jump pad, the look pad): whether a finger presses
 * it, where, whether it was tapped (to build) or held (to dig). touchZone is the area it answers
 * to; noTouchZone are areas it ignores. A finger is followed when it comes down inside touchZone
 * and outside every noTouchZone, until it is lifted.
 */
using UnityEngine;

public class TouchScroll : MonoBehaviour {
	public Rect touchZone;
	public Rect[] noTouchZone;

	// Un toque corto: menos de este tiempo y sin alejarse mas de estos pixeles
	const float tapTime = 0.3f;
	const float tapDistance = 20f;

	private int fingerId = -1;
	private Vector2 position;
	private Vector2 startPosition;
	private float heldTime;
	private float stillTime;
	private bool click;
	private Vector2 clickPosition;

	void Update() {
		click = false;
		bool followed = false;
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			if (fingerId < 0 && touch.phase == TouchPhase.Began && InZone(touch.position)) {
				fingerId = touch.fingerId;
				position = startPosition = touch.position;
				heldTime = stillTime = 0;
				followed = true;
			} else if (touch.fingerId == fingerId) {
				followed = true;
				position = touch.position;
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
					if (heldTime < tapTime && (position - startPosition).magnitude < tapDistance) {
						click = true;
						clickPosition = position;
					}
					fingerId = -1;
				} else {
					heldTime += Time.deltaTime;
					stillTime = touch.phase == TouchPhase.Moved ? 0 : stillTime + Time.deltaTime;
				}
			}
		}
		// un dedo perdido (el area estuvo oculta cuando se levanto) ya no cuenta
		if (!followed) {
			fingerId = -1;
		}
	}

	private bool InZone(Vector2 p) {
		if (!Inside(touchZone, p)) {
			return false;
		}
		foreach (Rect zone in noTouchZone) {
			if (Inside(zone, p)) {
				return false;
			}
		}
		return true;
	}

	private static bool Inside(Rect r, Vector2 p) {
		return p.x >= r.x && p.x < r.x + r.width && p.y >= r.y && p.y < r.y + r.height;
	}

	public bool getPressed() {
		return fingerId >= 0;
	}

	/// <summary>
	/// Finger position on the screen.
	/// </summary>
	public Vector2 getPosition() {
		return position;
	}

	/// <summary>
	/// Finger position inside touchZone, from its lower-left corner.
	/// </summary>
	public Vector2 getPositionRedimecionada() {
		return position - new Vector2(touchZone.x, touchZone.y);
	}

	/// <summary>
	/// True once when the area was tapped.
	/// </summary>
	public bool getClick() {
		bool tapped = click;
		click = false;
		return tapped;
	}

	public Vector2 getClickPosition() {
		return clickPosition;
	}

	/// <summary>
	/// True while a finger is held still on the area, which digs.
	/// </summary>
	public bool getExcavar() {
		return getPressed() && stillTime >= tapTime;
	}
}
