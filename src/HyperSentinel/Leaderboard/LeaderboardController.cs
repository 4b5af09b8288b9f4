/*
 * Holds one ILeaderboard behind a lazily created singleton. GetController builds it with a
 * PlatformLeaderBoard on first use, and the public constructor lets other code supply another
 * ILeaderboard implementation.
 */
using HSGlobals;

namespace HyperSentinel.Leaderboard
{
    /// <summary>
    /// Controller for accessing leaderboards
    /// </summary>
    public class LeaderboardController
    {
        private static LeaderboardController _controller;
        private static readonly object instancelock = new object();

        /// <summary>
        /// Getter for accessing the controller singleton
        /// </summary>
        public static LeaderboardController GetController
        {
            get
            {
                // The lock makes threads that race on first access share a single controller.
                lock (instancelock)
                {
                    if (_controller == null)
                        _controller = new LeaderboardController(new PlatformLeaderBoard());

                    return _controller;
                }

            }
        }

        private ILeaderboard _leaderboard;
        /// <summary>
        /// Accessor to the ILeaderboard
        /// </summary>
        public ILeaderboard Leaderboard { get { return _leaderboard; } }

        public LeaderboardController(ILeaderboard leaderboard)
        {
            _leaderboard = leaderboard;
        }
    }
}
