using UnityEngine;

namespace HyperSentinel.Controller
{
    // Gamepad rumble. The input stand-in has no motors, so a rumble is recorded in the log.
    public class ControllerRumble
    {
        public void VibrateStart(VibrateIntensity intensity)
        {
            Debug.Log("Rumble " + intensity);
        }
    }
}
