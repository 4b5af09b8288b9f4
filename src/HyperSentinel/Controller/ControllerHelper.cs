/*
 * Hands out one shared ControllerRumble, created once with the class.
 */
namespace HyperSentinel.Controller
{
    public static class ControllerHelper
    {
        private static readonly ControllerRumble _rumble = new ControllerRumble();

        public static ControllerRumble Base()
        {
            return _rumble;
        }
    }
}
