using System.Collections.Generic;
using HSGlobals;
using HyperSentinel.Leaderboard;
using Steamworks;
using UnityEngine;



public class PlatformLeaderBoard : ILeaderboard {
    private const int HighestScore = 800000;
    private const int ScoreRange = 35000;
    protected  static CallResult<LeaderboardFindResult_t> _onLeaderboardFoundUploadScoreResult = null;
    protected  static CallResult<LeaderboardFindResult_t> _onLeaderboardFoundDownloadPlayerScoreResult = null;
    protected  static CallResult<LeaderboardScoresDownloaded_t> _downloadPlayerScoreResult = null;

    /// <summary>
    /// One flag is shared by every request type. Any new request clears it, so a Cancel only blocks
    /// results already in flight.
    /// </summary>
    static bool _bCancel = false;

    /// <summary>
    /// Only the most recently created request object passes its results on; older responses are
    /// dropped by a reference check.
    /// </summary>
    static DownloadLeaderboard _latestDownloadLeaderboard = null;
    static DownloadPlayerScore _latestDownloadPlayerScore = null;
    static UploadPlayerScore _latestUploadPlayerScore = null;
    static UploadPlayerScore _latestUploadPlayerScoreGlobal = null;

    private readonly List<ScoreItem> _FullLeaderboard = new List<ScoreItem>();
    private readonly System.Random _random= new System.Random();

    static private string LeaderboardGameModePartNames(GameGlobals.GameMode gameMode)
    {
        switch (gameMode)
        {
            case GameGlobals.GameMode.Arcade:
                return "Arcade";

            case GameGlobals.GameMode.BossRun:
                return "Boss";

            case GameGlobals.GameMode.Horde:
                // Horde tables are named "Surge".
                return "Surge";

            // Unknown modes and skills fall back to the Arcade and Normal names.
            default:
                return "Arcade";
        }
    }

    static private string LeaderboardSkillLevelPartNames(GameGlobals.SkillLevel skillLevel)
    {
        switch (skillLevel)
        {
            case GameGlobals.SkillLevel.Hard:
                return "Hard";

            case GameGlobals.SkillLevel.Normal:
                return "Normal";

            case GameGlobals.SkillLevel.Retrogamer:
                return "Retro";

            default:
                return "Normal";
        }
    }

    // Return the level part of a leaderboard
    // Takes a 1 base level number... 1..12 returns "1a".. "5a"
    static private string LevelName(int level1Indexed)
    {
        string[] levelNames = new[]{
            string.Empty,
            "1A", "1B", "1C", "2A", "2B", "2C", "3A", "3B", "3C", "4A", "4B", "5A"
        };

        // Out-of-range levels, and level 0, give an empty level part, for example
        // "Arcade-Normal-".
        if (level1Indexed < 0 || level1Indexed >= levelNames.Length)
            return string.Empty;

        return levelNames[level1Indexed];
    }

    // Return the leaderboard name
    static private string LeaderboardName(GameGlobals.GameMode gameMode, GameGlobals.SkillLevel skillLevel, int level1Indexed)
    {
        // Example: Arcade, Hard, level 5 gives "Arcade-Hard-2B".
        return LeaderboardGameModePartNames(gameMode) + "-" + LeaderboardSkillLevelPartNames(skillLevel) + "-" + LevelName(level1Indexed);
    }

	public void Cancel() {
       _bCancel = true;
    }

    public bool Error() {
        return false;
    }

 

    // Upload a score
    public void UpdateHighScorePerLevel(GameGlobals.GameMode mode, GameGlobals.SkillLevel skillLevel, int level1Indexed, int score) {
        if (!SteamManager.Initialized) {
            Debug.Log("LBERR: Steam not initialized");
            return;
        }
        // Steam's CallResult does the wrong thing when a single instance is reused for multiple requests,
        // from the Steam call result doc:
        /*
        A CallResult instance should only track one API call at a time. If you
        signal Set() with the same SteamAPICall_t twice, the callback function
        will be called twice. If you call Set() when a prior API call is pending,
        the callback function will also be called twice (first for the prior
        pending API call, then overwriten with the new API call and called
        again when that new one returns).     
        */
        
        // So instead a new upload object is created for every request
        _latestUploadPlayerScore = new UploadPlayerScore(LeaderboardName(mode, skillLevel, level1Indexed), score);        
    }

    // Upload a score
    public void UpdateHighScoreGlobal( int score ) {
        if (!SteamManager.Initialized) {
            Debug.Log("LBERR: Steam not initialized");
            return;
        }

        // See above as to why this is implemented this way
        _latestUploadPlayerScoreGlobal = new UploadPlayerScore( "HighScoreGlobal", score);
    
        
    }

    // Request the whole scoreboard 1based inclusive
    public void RequestScoreboard(GameGlobals.GameMode mode, GameGlobals.SkillLevel skillLevel, int levelNumber, long fromPosition, long toPosition, OnScoreboardRequestComplete onRequestComplete) {

		// Ensure that "Cancel" from any previous instance is not applicable
		_bCancel = false;
        

        if (!SteamManager.Initialized) {
            Debug.Log("LBERR: Steam not initialized");
            // With Steam not initialized the callback is never called.
            return;
        }
        DownloadLeaderboard.LeadeboardResultDelegate localCallback = delegate( DownloadLeaderboard instance, List<ScoreItem> results )
        {
            // We only care abotu the most recent request...
			if ( instance == _latestDownloadLeaderboard && _bCancel == false ) {

			    onRequestComplete.Invoke( results );
			}
        };

        // Begin the query
        _latestDownloadLeaderboard = new DownloadLeaderboard( LeaderboardName( mode, skillLevel, levelNumber ), fromPosition, toPosition, localCallback );


    }

     // Request the whole scoreboard 1based inclusive
    public void RequestScoreboardGlobal(long fromPosition, long toPosition, OnScoreboardRequestComplete onRequestComplete) {

      // Ensure that "Cancel" from any previous instance is not applicable
		_bCancel = false;
        
        if (!SteamManager.Initialized) {
            Debug.Log("LBERR: Steam not initialized");
            return;
        }
        DownloadLeaderboard.LeadeboardResultDelegate localCallback = delegate( DownloadLeaderboard instance, List<ScoreItem> results )
        {
            // We only care abotu the most recent request...
			if ( instance == _latestDownloadLeaderboard && _bCancel == false ) {

			    onRequestComplete.Invoke( results );
			}
        };

        // Begin the query
        _latestDownloadLeaderboard = new DownloadLeaderboard( "HighScoreGlobal", fromPosition, toPosition, localCallback );

    }

    // Request your score
    public void RequestYourScore( GameGlobals.GameMode gameMode,  GameGlobals.SkillLevel skillLevel, int levelNumber, OnYourScoreRequestComplete onRequestComplete) {
        if (!SteamManager.Initialized) {
            Debug.Log("LBERR: Steam not initialized");
            return;
        }
		// Cleared after the Steam check here, unlike the scoreboard requests.
		_bCancel = false;
        DownloadPlayerScore.PlayerScoreResultDelegate callback = delegate( DownloadPlayerScore instance, ScoreItem result )
        {
            if ( _latestDownloadPlayerScore == instance && _bCancel == false ) {

                onRequestComplete.Invoke( result );
            }
        };

        _latestDownloadPlayerScore = new DownloadPlayerScore(LeaderboardName( gameMode, skillLevel, levelNumber ), callback);

    }

    // Request your score
    public void RequestYourScoreGlobal(OnYourScoreRequestComplete onRequestComplete) {
        if (!SteamManager.Initialized) {
            Debug.Log("LBERR: Steam not initialized");
            return;
        }
		_bCancel = false;
        DownloadPlayerScore.PlayerScoreResultDelegate callback = delegate( DownloadPlayerScore instance, ScoreItem result )
        {
            // Shares _latestDownloadPlayerScore with the per-level request, so only the newer of
            // the two reports back.
            if ( _latestDownloadPlayerScore == instance && _bCancel == false ) {

                onRequestComplete.Invoke( result );
            }
        };
        _latestDownloadPlayerScore = new DownloadPlayerScore("HighScoreGlobal", callback);

    }

    // As RequestScoreboard, over the entries of the user and the user's friends.
    public void RequestFriendsScoreboard(GameGlobals.GameMode mode, GameGlobals.SkillLevel skillLevel, int levelNumber, long fromPosition, long toPosition, OnScoreboardRequestComplete requestCallback) {
        RequestFriends(LeaderboardName(mode, skillLevel, levelNumber), fromPosition, toPosition, requestCallback);
    }

    public void RequestFriendsScoreboardGlobal(long fromPosition, long toPosition, OnScoreboardRequestComplete requestCallback) {
        RequestFriends("HighScoreGlobal", fromPosition, toPosition, requestCallback);
    }

    private void RequestFriends(string leaderboardName, long fromPosition, long toPosition, OnScoreboardRequestComplete requestCallback) {
        _bCancel = false;
        if (!SteamManager.Initialized) {
            Debug.Log("LBERR: Steam not initialized");
            return;
        }
        DownloadLeaderboard.LeadeboardResultDelegate localCallback = delegate( DownloadLeaderboard instance, List<ScoreItem> results )
        {
            if ( instance == _latestDownloadLeaderboard && _bCancel == false ) {
                requestCallback.Invoke( results );
            }
        };
        _latestDownloadLeaderboard = new DownloadLeaderboard( leaderboardName, fromPosition, toPosition, localCallback, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends );
    }
}
