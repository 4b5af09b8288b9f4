/*
 * Maps a 1-based level number to its display name: 4 gives "2A" and 12 gives "5A".
 * CurrentLevelName applies this to the current player's level.
 */
using UnityEngine;

// Convert a 1-based level number into its display name. EG: 1A, 2B etc.
public static class LevelMapper
{
    public static string CurrentLevelName
    {
        get
        {
            return LevelName(PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentLevel);
        }
    }
    public static string LevelName(int levelNumber)
    {
        // Any number outside 1 to 12, such as 0 or 13, keeps this default.
        string buildLevel = "0A";

        if (levelNumber == 1) buildLevel = "1A";
        else if (levelNumber == 2) buildLevel = "1B";
        else if (levelNumber == 3) buildLevel = "1C";
        else if (levelNumber == 4) buildLevel = "2A";
        else if (levelNumber == 5) buildLevel = "2B";
        else if (levelNumber == 6) buildLevel = "2C";
        else if (levelNumber == 7) buildLevel = "3A";
        else if (levelNumber == 8) buildLevel = "3B";
        else if (levelNumber == 9) buildLevel = "3C";
        else if (levelNumber == 10) buildLevel = "4A";
        else if (levelNumber == 11) buildLevel = "4B";
        else if (levelNumber == 12) buildLevel = "5A";
        return buildLevel;
    }

}
