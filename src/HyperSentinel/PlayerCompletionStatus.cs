/*
 * Works out a player's completion percentages from the medals and mission records reached through
 * PlayerSettingManager. Both results use integer division and so round down, and the total counts
 * only levels in the three playable skills, never the QA ones.
 */
using System;
using HSGlobals;

namespace HyperSentinel
{
    public static class PlayerCompletionStatus
    {
        private static readonly GameGlobals.SkillLevel[] PlayableSkills =
        {
            GameGlobals.SkillLevel.Normal, GameGlobals.SkillLevel.Hard, GameGlobals.SkillLevel.Retrogamer
        };

        /// <summary>
        /// Divisor for the medal percentage: 12 levels of 5 medals make 60, and 7 medals earned
        /// gives 700 / 60 = 11 percent.
        /// </summary>
        private const int MedalCount = PlayerSettings.LevelCount * PlayerSettings.MedalsPerLevel;

        public static int GetMedalCompletionPercent(int playerNumber)
        {
            return AchievedMedals(playerNumber) * 100 / MedalCount;
        }

        // Every completed level (3 modes x 3 playable skills x 12) and every medal (60) counts one part in 168.
        public static int GetTotalCompletionPercent(int playerNumber)
        {
            MissionRecords records = PlayerSettingManager.Instance.Player(playerNumber).MissionRecords;
            GameGlobals.GameMode[] modes = (GameGlobals.GameMode[])Enum.GetValues(typeof(GameGlobals.GameMode));
            int completed = 0;
            foreach (GameGlobals.GameMode mode in modes)
            {
                foreach (GameGlobals.SkillLevel skill in PlayableSkills)
                {
                    completed += records.Records(mode, skill).FindAll(level => level.IsCompleted).Count;
                }
            }
            int parts = modes.Length * PlayableSkills.Length * PlayerSettings.LevelCount + MedalCount;
            // With 20 levels completed and 10 medals, (20 + 10) * 100 / 168 = 17, the fraction
            // dropped.
            return (completed + AchievedMedals(playerNumber)) * 100 / parts;
        }

        private static int AchievedMedals(int playerNumber)
        {
            PlayerSettings player = PlayerSettingManager.Instance.Player(playerNumber);
            int achieved = 0;
            // Levels and medals are counted from 1, as MedalManager numbers them.
            for (int level = 1; level <= PlayerSettings.LevelCount; level++)
            {
                for (int medal = 1; medal <= PlayerSettings.MedalsPerLevel; medal++)
                {
                    if (player.IsMedalAchieved(level, medal))
                    {
                        achieved++;
                    }
                }
            }
            return achieved;
        }
    }
}
