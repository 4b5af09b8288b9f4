// Volume steps 0 to 10; the settings menu steps through them one at a time.
public enum VolumeLevel
{
    Off,
    Level1,
    Level2,
    Level3,
    Level4,
    Level5,
    Level6,
    Level7,
    Level8,
    Level9,
    High
}
