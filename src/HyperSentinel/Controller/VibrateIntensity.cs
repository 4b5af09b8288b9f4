/*
 * The strengths ControllerRumble.VibrateStart accepts and writes into its log line.
 */
namespace HyperSentinel.Controller
{
    public enum VibrateIntensity
    {
        Moderate,
        Strong,
        Extreme
    }
}
