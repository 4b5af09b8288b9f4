// Stand-in for InControl's PlayerActionSet, PlayerAction and PlayerOneAxisAction: actions bound to keys and device controls.
using System;
using System.Collections.Generic;

namespace InControl
{
    public abstract class PlayerActionSet
    {
        // The device the bindings read; null reads InputManager.ActiveDevice.
        public InputDevice Device { get; set; }

        public PlayerAction CreatePlayerAction(string name) => new PlayerAction(name, this);

        public PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction)
        {
            return new PlayerOneAxisAction(negativeAction, positiveAction);
        }

        // Detaches the set from the input manager: its actions read no input from then on.
        public void Destroy()
        {
            IsDestroyed = true;
        }

        internal bool IsDestroyed { get; private set; }
    }

    public class PlayerAction : OneAxisInputControl
    {
        private readonly PlayerActionSet _owner;
        private readonly List<Key> _keys = new List<Key>();
        private readonly List<InputControlType> _controls = new List<InputControlType>();

        /// <summary>
        /// The name argument is dropped in this stub, while InControl's PlayerAction keeps it as
        /// the action's Name.
        /// </summary>
        internal PlayerAction(string name, PlayerActionSet owner)
        {
            _owner = owner;
        }

        public void AddDefaultBinding(Key key)
        {
            _keys.Add(key);
        }

        public void AddDefaultBinding(InputControlType control)
        {
            _controls.Add(control);
        }

        // The binding with the largest magnitude gives the value; a held key counts 1.
        internal override float Read(bool thisFrame)
        {
            float value = 0f;
            if (_owner.IsDestroyed)
            {
                return value;
            }
            foreach (var key in _keys)
            {
                if (InputManager.KeyDown(key, thisFrame))
                {
                    value = 1f;
                }
            }
            var device = _owner.Device ?? InputManager.ActiveDevice;
            foreach (var control in _controls)
            {
                float controlValue = device.GetControl(control).Read(thisFrame);
                if (Math.Abs(controlValue) > Math.Abs(value))
                {
                    value = controlValue;
                }
            }
            return value;
        }
    }

    public class PlayerOneAxisAction : OneAxisInputControl
    {
        private readonly PlayerAction _negative;
        private readonly PlayerAction _positive;

        internal PlayerOneAxisAction(PlayerAction negative, PlayerAction positive)
        {
            _negative = negative;
            _positive = positive;
        }

        internal override float Read(bool thisFrame) => _positive.Read(thisFrame) - _negative.Read(thisFrame);
    }
}
