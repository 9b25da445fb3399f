/*
 * Turns its object with the mouse or the touch pad; disabled while the player is locked.
 * On the player it turns about y; on the camera (the input's cameraPivot) it tilts about x,
 * held between straight up and straight down.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour {
	// Pixeles de arrastre en la pantalla que valen una unidad del eje del raton
	const float touchScale = 0.1f;

	private bool wasPressed;
	private Vector2 lastTouch;

	void Update() {
		CharacterInputController input = CharacterInputController.Instance;
		Vector2 look = Vector2.zero;
		if (GameSetup.Controller == ControllerType.Android_touch) {
			TouchScroll pad = input.rotateTouchPad;
			bool pressed = pad.getPressed();
			if (pressed && wasPressed) {
				look = (pad.getPosition() - lastTouch) * touchScale;
			}
			if (pressed) {
				lastTouch = pad.getPosition();
			}
			wasPressed = pressed;
		} else {
			look = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
		}

		if (transform == input.cameraPivot) {
			float pitch = transform.localEulerAngles.x;
			if (pitch > 180) {
				pitch -= 360;
			}
			pitch = Mathf.Clamp(pitch - look.y * input.rotationSpeed.y, -90, 90);
			transform.localEulerAngles = new Vector3(pitch, 0, 0);
		} else {
			transform.Rotate(0, look.x * input.rotationSpeed.x, 0);
		}
	}
}
