// The base medals, five per level, on what LevelAggregates counts and on completing the level.
public class BaseMedalAwards
{
    // Per level 1-12: formations to destroy, enemies to dodge, speed boosts to use.
    private static readonly int[,] Goals =
    {
        { 4, 3, 3 }, { 5, 3, 3 }, { 6, 4, 3 },
        { 6, 4, 4 }, { 7, 5, 4 }, { 8, 5, 4 },
        { 8, 6, 5 }, { 9, 6, 5 }, { 10, 7, 5 },
        { 10, 7, 6 }, { 11, 8, 6 }, { 12, 8, 6 }
    };

    public void LoadBaseMedalData(MedalManager medalManager)
    {
        for (int level = 1; level <= PlayerSettings.LevelCount; level++)
        {
            medalManager.SetMedalInfo(level, new MedalInfo(1, "Complete", "complete the level"));
            medalManager.SetMedalInfo(level, new MedalInfo(2, "Squadron", "destroy " + Goals[level - 1, 0] + " formations"));
            medalManager.SetMedalInfo(level, new MedalInfo(3, "Dodger", "dodge " + Goals[level - 1, 1] + " enemies"));
            medalManager.SetMedalInfo(level, new MedalInfo(4, "Booster", "use " + Goals[level - 1, 2] + " speed boosts"));
            medalManager.SetMedalInfo(level, new MedalInfo(5, "Unscathed", "complete the level", "without dropping", "into red health"));
        }
    }

    // Medals 1-5 as a completed level earns them from what LevelAggregates counted through it.
    public bool[] EarnedMedals(int level, LevelAggregates counts)
    {
        return new[]
        {
            true,
            counts.FormationsDestroyed >= Goals[level - 1, 0],
            counts.EnemiesDodged >= Goals[level - 1, 1],
            counts.SpeedBoosts >= Goals[level - 1, 2],
            counts.NoOfTimesInRedHealth == 0
        };
    }
}
