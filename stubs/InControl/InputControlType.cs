// Stand-in for InControl's InputControlType: the controls of a device (buttons from Action1 to Command).
namespace InControl
{
    public enum InputControlType
    {
        None,
        Action1, Action2, Action3, Action4,
        LeftBumper, RightBumper, LeftStickButton, RightStickButton,
        Start, Back, Menu, Command,
        LeftTrigger, RightTrigger,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
        RightStickUp, RightStickDown, RightStickLeft, RightStickRight,
        LeftStickX, LeftStickY, RightStickX, RightStickY
    }
}
