/*
 * Uploads one score in two chained Steam calls. The constructor asks for the board by name. When
 * that call result arrives, the score is uploaded, and the upload result is only checked and
 * logged. Both results arrive through Steam's callback pump, so nothing happens until it runs.
 */
using Steamworks;
using UnityEngine;

// One score upload: finds the board, then uploads keeping the user's best.
internal class UploadPlayerScore
{
    CallResult<LeaderboardFindResult_t> m_onLeaderboardFound;
    CallResult<LeaderboardScoreUploaded_t> m_onScoreUploaded;
    int m_score;

    public UploadPlayerScore(string leaderboardName, int score)
    {
        m_score = score;
        m_onLeaderboardFound = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFound);
        m_onLeaderboardFound.Set(SteamUserStats.FindLeaderboard(leaderboardName));
    }

    void OnLeaderboardFound(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        // A board that isn't found, or an I/O failure, ends the upload here.
        if (pCallback.m_bLeaderboardFound != 1 || bIOFailure)
        {
            Debug.LogError("LBERR: Leaderboard was not found");
            return;
        }

        m_onScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnScoreUploaded);
        // KeepBest leaves the stored entry unchanged when m_score is not better. No extra details
        // are sent (null, count 0).
        SteamAPICall_t steamAPICall = SteamUserStats.UploadLeaderboardScore(pCallback.m_hSteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, m_score, null, 0);
        m_onScoreUploaded.Set(steamAPICall);
    }

    void OnScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bSuccess != 1 || bIOFailure)
        {
            Debug.LogError("LBERR: Failed to upload score");
        }
    }
}
