// Stand-in for InControl's TouchManager: the on-screen touch controls, which this host never draws.
using UnityEngine;

namespace InControl
{
    public class TouchManager : MonoBehaviour
    {
        public bool enableControlsOnTouch;

        static TouchManager()
        {
            EngineHost.OnReset += () => ControlsEnabled = false;
        }

        public static bool ControlsEnabled { get; set; }

        public static int TouchCount => Input.touchCount;
    }
}
