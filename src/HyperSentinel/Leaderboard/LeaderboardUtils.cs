using HSGlobals;

namespace HyperSentinel.Leaderboard
{
    public static class LeaderboardUtils
    {

        /// <summary>
        /// Category reserved for the overall table; per-level categories start at 1.
        /// </summary>
        public const uint _GlobalScoreCatergory = 0;

        /// <summary>
        /// _MaxLevelsForLeaderboards should always represent the max level per playfield
        /// </summary>
        public static int _MaxLevelsForLeaderboards = 24; // Each playfield set has A,B,C levels - so 24 in total

        /// <summary>
        /// Returns NX ranking category using the hardcoded value in _MaxLevelsForLeaderboards;
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="skillLevel"></param>
        /// <param name="gameLevel"></param>
        /// <returns></returns>
        public static uint GetNXRankingCatergory(GameGlobals.GameMode mode, GameGlobals.SkillLevel skillLevel, int gameLevel)
        {
            int skillBlocksPerMode = 3;
            // Each mode spans three skill blocks of _MaxLevelsForLeaderboards levels, so changing
            // that field shifts every category ID.
            int modeBy = (int)mode * (skillBlocksPerMode * _MaxLevelsForLeaderboards);

            int skillLevelBy = (int)skillLevel * _MaxLevelsForLeaderboards;

            int levelBy = gameLevel - 1;

            // Worked example: mode 1, skill 2, level 5 gives 1 + 72 + 48 + 4 = 125. The leading 1
            // keeps category 0 free for the global table.
            return (uint)(1 + (modeBy + skillLevelBy + levelBy));
        }
        /// <summary>
        /// Returns the maximum Leaderboard category ID in this instance
        /// </summary>
        /// <returns></returns>
        public static uint MaxCategory()
        {
            // The highest mode, skill and level combination, assuming BossRun and Retrogamer are
            // the last enum values.
            return LeaderboardUtils.GetNXRankingCatergory(GameGlobals.GameMode.BossRun, GameGlobals.SkillLevel.Retrogamer, _MaxLevelsForLeaderboards);

        }
    }
}
