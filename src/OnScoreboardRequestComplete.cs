using System.Collections.Generic;
using HyperSentinel.Leaderboard;

// Receives a page of a leaderboard, in rank order.
public delegate void OnScoreboardRequestComplete(List<ScoreItem> results);
