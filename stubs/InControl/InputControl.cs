// Stand-in for InControl's OneAxisInputControl and InputControl: a value read this frame against the last.
namespace InControl
{
    public abstract class OneAxisInputControl
    {
        public float Value => Read(true);
        public bool IsPressed => Value != 0f;
        public bool WasPressed => IsPressed && Read(false) == 0f;
        public bool WasReleased => !IsPressed && Read(false) != 0f;

        internal abstract float Read(bool thisFrame);

        public static implicit operator float(OneAxisInputControl control) => control.Value;
    }

    public class InputControl : OneAxisInputControl
    {
        internal static readonly InputControl Null = new InputControl(InputControlType.None);

        private float _this;
        private float _last;

        internal InputControl(InputControlType target)
        {
            Target = target;
        }

        public InputControlType Target { get; }
        public bool IsButton => Target >= InputControlType.Action1 && Target <= InputControlType.Command;

        // What the host set; it becomes this frame's value when the frame starts.
        internal float Raw { get; set; }

        internal override float Read(bool thisFrame) => thisFrame ? _this : _last;

        internal void Roll()
        {
            _last = _this;
            _this = Raw;
        }

        internal void Clear()
        {
            Raw = _this = _last = 0f;
        }
    }
}
