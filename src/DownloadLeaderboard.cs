/*
 * Fetches a range of entries from a named Steam leaderboard in two asynchronous steps. The
 * constructor looks the leaderboard up by name, that lookup's callback starts the entry download,
 * and the second callback turns the entries into ScoreItems. The results delegate is called on
 * every path, with an empty list and errorCondition set when a step fails.
 */
using System.Collections.Generic;
using HyperSentinel.Leaderboard;
using Steamworks;
using UnityEngine;


internal class DownloadLeaderboard
{
    public enum Errors
    {
        None,
        LeaderboardNotFound,
        IOFailure
    };

    CallResult<LeaderboardFindResult_t> m_onLeaderboardFound;
    CallResult<LeaderboardScoresDownloaded_t> m_onLeaderboardDownloaded;
    LeadeboardResultDelegate m_resultsDelegate;
    int m_leaderboardStart;
    int m_leaderboardEnd;
    ELeaderboardDataRequest m_requestType;


    public Errors errorCondition { get; private set; }

    public DownloadLeaderboard(string leaderboardName, long leaderboardStart, long leaderboardEnd, LeadeboardResultDelegate resultDelegate, ELeaderboardDataRequest requestType = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal)
    {
        m_onLeaderboardFound = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFoundDownloadLeaderboard);

        // The long bounds are cast to int because Steam's entry download takes int range bounds.
        m_leaderboardStart = (int)leaderboardStart;
        m_leaderboardEnd = (int)leaderboardEnd;
        m_resultsDelegate = resultDelegate;
        m_requestType = requestType;

        SteamAPICall_t steamAPICall = SteamUserStats.FindLeaderboard(leaderboardName);

        m_onLeaderboardFound.Set(steamAPICall);
    }

    void OnLeaderboardFoundDownloadLeaderboard(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        // A not-found flag and an IO failure during the lookup are both reported as
        // LeaderboardNotFound.
        if ((pCallback.m_bLeaderboardFound != 1 || bIOFailure))
        {
            this.errorCondition = Errors.LeaderboardNotFound;
            List<ScoreItem> results = new List<ScoreItem>();
            m_resultsDelegate(this, results);
            Debug.LogError("LBERR: Leaderboard was not found");


            return;
        }
        // The download CallResult is created only once the lookup succeeds, so each step has its
        // own CallResult.
        m_onLeaderboardDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardDownloaded);
        SteamAPICall_t steamAPICall = SteamUserStats.DownloadLeaderboardEntries(pCallback.m_hSteamLeaderboard, m_requestType, m_leaderboardStart, m_leaderboardEnd);

        m_onLeaderboardDownloaded.Set(steamAPICall);

        return;
    }
    void OnLeaderboardDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        // An IO failure also calls the delegate with an empty list, so the caller gets a result.
        if (bIOFailure)
        {
            errorCondition = Errors.IOFailure;
            m_resultsDelegate(this, new List<ScoreItem>());
            Debug.LogError("LBERR: Failed to retrieve full leaderboard results.");
            return;
        }

        List<ScoreItem> results = new List<ScoreItem>();
        // An entry that fails to read is skipped, so the list can be shorter than m_cEntryCount.
        for (int i = 0; i < pCallback.m_cEntryCount; ++i)
        {
            LeaderboardEntry_t lbE;
            bool success = SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, i, out lbE, null, 0);

            if (success)
            {
                results.Add(new ScoreItem() { Position = lbE.m_nGlobalRank, Score = lbE.m_nScore, PlayerName = SteamFriends.GetFriendPersonaName(lbE.m_steamIDUser) });

            }
        }

        m_resultsDelegate(this, results);
        
    }

    /// <summary>
    /// The delegate receives the request instance, so a caller with several requests in flight can
    /// tell which one answered.
    /// </summary>
    public delegate void LeadeboardResultDelegate(DownloadLeaderboard download, List<ScoreItem> results);
}
