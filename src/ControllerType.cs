/// <summary>
/// Input control schemes (keyboard and mouse, touch, VR joystick), numbered 0 to 2.
/// </summary>
public enum ControllerType {
    PC_Keyboard_mouse = 0,
    Android_touch = 1,
    Android_VR_Joystick = 2,
}
