// Stand-in for Steamworks.NET's SteamUserStats: the leaderboard server, in memory.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly List<string> _names = new List<string>();

        // Each board is kept in rank order: best score first, ties in the order they were set.
        private static readonly List<List<LeaderboardEntry_t>> _boards = new List<List<LeaderboardEntry_t>>();
        private static readonly List<LeaderboardEntry_t[]> _downloads = new List<LeaderboardEntry_t[]>();

        static SteamUserStats()
        {
            EngineHost.OnReset += () =>
            {
                _names.Clear();
                _boards.Clear();
                _downloads.Clear();
            };
        }

        // The server holds a board for every name the game asks for, so finding one creates it.
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            if (!_names.Contains(pchLeaderboardName))
            {
                _names.Add(pchLeaderboardName);
                _boards.Add(new List<LeaderboardEntry_t>());
            }
            var handle = new SteamLeaderboard_t((ulong)_names.IndexOf(pchLeaderboardName) + 1);
            return SteamAPI.Post(new LeaderboardFindResult_t { m_hSteamLeaderboard = handle, m_bLeaderboardFound = 1 });
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            var board = Board(hSteamLeaderboard);
            var user = SteamUser.GetSteamID();
            int previous = board.FindIndex(e => e.m_steamIDUser.m_SteamID == user.m_SteamID);
            // The upload method is ignored here: a user's entry is replaced only by a higher
            // score, as KeepBest does, so ForceUpdate would not lower it, and score details are
            // not stored.
            if (previous < 0 || nScore > board[previous].m_nScore)
            {
                if (previous >= 0)
                {
                    board.RemoveAt(previous);
                }
                int rank = board.FindIndex(e => e.m_nScore < nScore);
                board.Insert(rank < 0 ? board.Count : rank, new LeaderboardEntry_t { m_steamIDUser = user, m_nScore = nScore });
            }
            return SteamAPI.Post(new LeaderboardScoreUploaded_t { m_bSuccess = 1 });
        }

        // Ranks are 1-based and inclusive; friends are the user and the user's friends, of whom the
        // stand-in's user has none, and the range is ignored.
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
            {
                return DownloadLeaderboardEntriesForUsers(hSteamLeaderboard, new[] { SteamUser.GetSteamID() }, 1);
            }
            return Download(hSteamLeaderboard, e => e.m_nGlobalRank >= nRangeStart && e.m_nGlobalRank <= nRangeEnd);
        }

        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
        {
            var users = prgUsers.Take(cUsers).Select(u => u.m_SteamID).ToList();
            return Download(hSteamLeaderboard, e => users.Contains(e.m_steamIDUser.m_SteamID));
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            // pDetails is never written here, while Steamworks copies up to cDetailsMax detail
            // values into it.
            var entries = _downloads[(int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1];
            bool found = index >= 0 && index < entries.Length;
            pLeaderboardEntry = found ? entries[index] : default;
            return found;
        }

        private static List<LeaderboardEntry_t> Board(SteamLeaderboard_t handle) => _boards[(int)handle.m_SteamLeaderboard - 1];

        private static SteamAPICall_t Download(SteamLeaderboard_t handle, System.Func<LeaderboardEntry_t, bool> keep)
        {
            var rows = Board(handle)
                .Select((e, i) => new LeaderboardEntry_t { m_steamIDUser = e.m_steamIDUser, m_nGlobalRank = i + 1, m_nScore = e.m_nScore })
                .Where(keep)
                .ToArray();
            _downloads.Add(rows);
            return SteamAPI.Post(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = handle,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t((ulong)_downloads.Count),
                m_cEntryCount = rows.Length
            });
        }
    }
}
