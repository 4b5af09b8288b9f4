// Stand-in for InControl's InputDevice: a controller whose control values the host sets.
using System;

namespace InControl
{
    public class InputDevice
    {
        // What InputManager.ActiveDevice is when nothing is attached: never attached, never pressed.
        public static readonly InputDevice Null = new InputDevice("None");

        private readonly InputControl[] _controls = new InputControl[Enum.GetValues<InputControlType>().Length];

        public InputDevice(string name)
        {
            for (int i = 0; i < _controls.Length; i++)
            {
                _controls[i] = new InputControl((InputControlType)i);
            }
        }

        public bool IsAttached { get; internal set; }

        public InputControl GetControl(InputControlType type) => _controls[(int)type];

        public InputControl AnyButton
        {
            get
            {
                foreach (var control in _controls)
                {
                    if (control.IsButton && control.IsPressed)
                    {
                        return control;
                    }
                }
                return InputControl.Null;
            }
        }

        // Stand-in only: buttons 1 or 0, sticks -1..1; actions see it from the next frame on.
        // Input on an attached device makes it the active device.
        public void SetControl(InputControlType type, float value)
        {
            _controls[(int)type].Raw = value;
            if (value != 0f && IsAttached)
            {
                InputManager.MakeActive(this);
            }
        }

        internal void Roll()
        {
            foreach (var control in _controls)
            {
                control.Roll();
            }
        }

        internal void Clear()
        {
            foreach (var control in _controls)
            {
                control.Clear();
            }
        }
    }

    // Stand-in for InControl's Xbox One device, known by the console's controller id.
    public class XboxOneInputDevice : InputDevice
    {
        public XboxOneInputDevice(ulong controllerId) : base("Xbox One Controller")
        {
            ControllerId = controllerId;
        }

        public ulong ControllerId { get; }
    }
}
