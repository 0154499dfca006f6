/// <summary>
/// Lists three joystick axis modes: all axes, horizontal, and vertical.
/// </summary>
public enum JoystickMode
{
    AllAxis,
    Horizontal,
    Vertical,
}
