/*
 * Each operation comes in a per-level form, keyed by game mode, skill and level, and a Global form
 * without them; the Request methods return nothing and hand their results to the given callback
 * instead.
 */
using HSGlobals;

// What LeaderboardController needs from a leaderboard service: uploads, pages of a board and the user's own entry.
public interface ILeaderboard
{
    void Cancel();
    bool Error();
    void UpdateHighScorePerLevel(GameGlobals.GameMode mode, GameGlobals.SkillLevel skillLevel, int level1Indexed, int score);
    void UpdateHighScoreGlobal(int score);
    /// <summary>
    /// fromPosition and toPosition choose which range of board positions the callback receives.
    /// </summary>
    void RequestScoreboard(GameGlobals.GameMode mode, GameGlobals.SkillLevel skillLevel, int levelNumber, long fromPosition, long toPosition, OnScoreboardRequestComplete onRequestComplete);
    void RequestScoreboardGlobal(long fromPosition, long toPosition, OnScoreboardRequestComplete onRequestComplete);
    /// <summary>
    /// Fetches only the user's own entry for one board, through its own callback type.
    /// </summary>
    void RequestYourScore(GameGlobals.GameMode gameMode, GameGlobals.SkillLevel skillLevel, int levelNumber, OnYourScoreRequestComplete onRequestComplete);
    void RequestYourScoreGlobal(OnYourScoreRequestComplete onRequestComplete);
    void RequestFriendsScoreboard(GameGlobals.GameMode mode, GameGlobals.SkillLevel skillLevel, int levelNumber, long fromPosition, long toPosition, OnScoreboardRequestComplete requestCallback);
    void RequestFriendsScoreboardGlobal(long fromPosition, long toPosition, OnScoreboardRequestComplete requestCallback);
}
