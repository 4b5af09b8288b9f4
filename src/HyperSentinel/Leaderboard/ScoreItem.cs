namespace HyperSentinel.Leaderboard
{
    /// <summary>
    /// Generic Leaderboard score itme
    /// </summary>
    public class ScoreItem
    {
        /// <summary>
        /// Player name
        /// </summary>
        public string PlayerName { get; set; }
        /// <summary>
        /// 1-indexed Position on the leaderboard
        /// </summary>
        public long Position { get; set; }
        /// <summary>
        /// Score
        /// </summary>
        public int Score { get; set; }
    }
}
