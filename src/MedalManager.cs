// The fixed medal definitions: a MedalInfo for each level (1-12) and medal (1-5).
public class MedalManager
{
    private readonly MedalInfo[,] _medals = new MedalInfo[PlayerSettings.LevelCount, PlayerSettings.MedalsPerLevel];

    // Replaces any earlier definition, so loading the data again is harmless.
    public void SetMedalInfo(int level, MedalInfo info)
    {
        _medals[level - 1, info.MedalIndex - 1] = info;
    }

    // Null outside the levels and medals, or before the data is loaded.
    public MedalInfo GetMedalInfo(int level, int medal)
    {
        return IsInRange(level, medal) ? _medals[level - 1, medal - 1] : null;
    }

    internal static bool IsInRange(int level, int medal)
    {
        return level >= 1 && level <= PlayerSettings.LevelCount && medal >= 1 && medal <= PlayerSettings.MedalsPerLevel;
    }
}
