using HyperSentinel.Leaderboard;

// Receives the user's own entry (a zeroed one when the user has none).
public delegate void OnYourScoreRequestComplete(ScoreItem result);
