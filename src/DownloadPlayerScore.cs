using HyperSentinel.Leaderboard;
using Steamworks;
using UnityEngine;

internal class DownloadPlayerScore {
	public enum Errors {
		None,
		LeaderboardNotFound,
		IOFailure
	};

	CallResult<LeaderboardFindResult_t> m_onLeaderboardFound;
	CallResult<LeaderboardScoresDownloaded_t> m_onDownloadPlayerScore;

	PlayerScoreResultDelegate m_resultsDelegate;


	public Errors errorCondition { get; private set; }

	public DownloadPlayerScore (string leaderboardName, PlayerScoreResultDelegate resultDelegate)
	{
		m_onLeaderboardFound = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFoundDownloadLeaderboard);

		m_resultsDelegate = resultDelegate;

		SteamAPICall_t steamAPICall = SteamUserStats.FindLeaderboard (leaderboardName);

		m_onLeaderboardFound.Set (steamAPICall);
	}

	void OnLeaderboardFoundDownloadLeaderboard (LeaderboardFindResult_t pCallback, bool bIOFailure)
	{
		// On this failure the delegate is called with a zeroed item, so callers are not left waiting.
		if ((pCallback.m_bLeaderboardFound != 1 || bIOFailure)) {
			this.errorCondition = Errors.LeaderboardNotFound;
			m_resultsDelegate(this, NoScore());
			Debug.LogError ("LBERR: Leaderboard was not found");

			return;
		}

		m_onDownloadPlayerScore = CallResult<LeaderboardScoresDownloaded_t>.Create (OnPlayerScoreDownloaded);

		CSteamID[] singleUser = new CSteamID[] { SteamUser.GetSteamID () };

		// Requests only the signed-in Steam user's entry.
		SteamAPICall_t steamAPICall = SteamUserStats.DownloadLeaderboardEntriesForUsers (pCallback.m_hSteamLeaderboard, singleUser, 1);

		m_onDownloadPlayerScore.Set (steamAPICall);

		return;
	}


	void OnPlayerScoreDownloaded (LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
	{
		if (bIOFailure) {
			errorCondition = Errors.IOFailure;
			m_resultsDelegate(this, NoScore());
			Debug.LogError ("LBERR: Failed to retrieve leaderboard user results.");
			return;
		}

		LeaderboardEntry_t lbE;
		// If the user is absent, the read fails and a zeroed item with position 0 and an empty
		// name is returned.
		bool success = SteamUserStats.GetDownloadedLeaderboardEntry (pCallback.m_hSteamLeaderboardEntries, 0, out lbE, null, 0);

		// Note if the user is not in the table, you always get a Global Rank of 0 ( You should have a global rank at least )
	    ScoreItem item = success ? new ScoreItem() { Position = lbE.m_nGlobalRank, Score = lbE.m_nScore, PlayerName = SteamFriends.GetPersonaName() } : NoScore();
        // The caller is called with a result, even a zeroed one; a failed step above sends a
        // zeroed one too.
        m_resultsDelegate( this, item );
	}

    // The zeroed item of a user with no score, or of a failed download.
    static ScoreItem NoScore() => new ScoreItem() { Position = 0, Score = 0, PlayerName = string.Empty };

    public delegate void PlayerScoreResultDelegate(DownloadPlayerScore download, ScoreItem result);
}
