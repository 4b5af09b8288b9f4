using HSGlobals;

/// <summary>
/// The retro image effects of the graphics modes.
/// </summary>
public static class RetroImageEffects
{
    // The palette modes (Spectrum, C64) have no light levels, so the scene light stays at day.
    public static bool lightingAllowed
    {
        get
        {
            GraphicsMode mode = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).GraphicsMode;
            return mode != GraphicsMode.Spectrum && mode != GraphicsMode.C64;
        }
    }
}
