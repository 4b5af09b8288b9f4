/// <summary>
/// The graphics modes a player can choose; GraphicsSetting shows them by name.
/// </summary>
public enum GraphicsMode
{
    Standard,
    Vibrant,
    CRT,
    Spectrum,
    C64
}
