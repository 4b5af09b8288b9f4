/*
 * Exercises the leaderboard through the controller's ILeaderboard, with SteamAPI sign-ins deciding
 * which user each call belongs to. Each test resets the engine host, then uploads or requests and
 * steps the host two frames before reading the result, since results only arrive through callbacks
 * while frames run. Upload always writes to the Arcade, Hard, level 5 board, so later requests for
 * that board see those scores. The last test drives the scoreboard UI instead, timing its loading
 * indicator and score bars in frames.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HyperSentinel.Leaderboard;
using Steamworks;
using UnityEngine;
using Xunit;
using static HSGlobals.GameGlobals;

public class LeaderboardTests
{
    /// <summary>
    /// Evaluated on every use rather than stored, so after EngineHost.Reset each test reads
    /// whatever leaderboard the controller holds at that moment.
    /// </summary>
    static ILeaderboard Board => LeaderboardController.GetController.Leaderboard;

    static void Upload(string name, int score)
    {
        // Sign-in comes first because the upload is recorded under the signed-in name, as
        // YourEntryOrAZeroedOne shows by finding ann's row after Upload("ann", 500).
        SteamAPI.SignInUser(name);
        Board.UpdateHighScorePerLevel(GameMode.Arcade, SkillLevel.Hard, 5, score);
        EngineHost.Step(2);
    }

    /// <summary>
    /// Position 2, name "ann" and score 500 give "2 ann 500"; a zeroed entry with an empty name
    /// gives "0  0", with two spaces.
    /// </summary>
    static string Row(ScoreItem s) => $"{s.Position} {s.PlayerName} {s.Score}";

    static List<string> Page(System.Action<OnScoreboardRequestComplete> request)
    {
        // Stays null when the callback never runs within the two stepped frames, which
        // CancelDropsPendingResults relies on.
        List<string> rows = null;
        request(items => rows = items.Select(Row).ToList());
        EngineHost.Step(2);
        return rows;
    }

    [Fact]
    public void GlobalUploadKeepsEachUsersBest()
    {
        // The second upload is lower, so the page must still show only the 500.
        EngineHost.Reset();
        SteamAPI.SignInUser("ann");
        Board.UpdateHighScoreGlobal(500);
        EngineHost.Step(2);
        Board.UpdateHighScoreGlobal(300);
        EngineHost.Step(2);
        Assert.Equal(new[] { "1 ann 500" }, Page(done => Board.RequestScoreboardGlobal(1, 10, done)));
    }

    [Fact]
    public void LeaderboardRunPrintsThePageInRankOrder()
    {
        var log = new List<string>();
        var old = EngineHost.Log;
        EngineHost.Log = log.Add;
        LeaderboardRun.Run(new[] { "ann=500", "bob=700", "cid=650" });
        EngineHost.Log = old;
        // Takes the three lines after the page heading, trimming them and collapsing runs of
        // spaces, so a padded "  1   bob   700" compares as "1 bob 700".
        var page = log.Skip(log.IndexOf("Arcade-Hard-2B, ranks 1-10:") + 1).Take(3).Select(l => Regex.Replace(l.Trim(), " +", " "));
        // Scores were given in the order ann, bob, cid, but the page lists them by score, highest
        // first.
        Assert.Equal(new[] { "1 bob 700", "2 cid 650", "3 ann 500" }, page);
    }

    [Fact]
    public void YourEntryOrAZeroedOne()
    {
        EngineHost.Reset();
        Upload("bob", 700);
        ScoreItem entry = null;
        SteamAPI.SignInUser("ann");
        // Ann has no entry on this board yet, so the callback receives a zeroed item rather than
        // null.
        Board.RequestYourScore(GameMode.Arcade, SkillLevel.Hard, 5, e => entry = e);
        EngineHost.Step(2);
        Assert.Equal("0  0", Row(entry));
        Upload("ann", 500);
        Board.RequestYourScore(GameMode.Arcade, SkillLevel.Hard, 5, e => entry = e);
        EngineHost.Step(2);
        // Ann's 500 ranks second behind bob's 700.
        Assert.Equal("2 ann 500", Row(entry));
    }

    [Fact]
    public void FriendsPageHoldsYourOwnEntry()
    {
        EngineHost.Reset();
        Upload("bob", 700);
        Upload("ann", 500);
        Upload("cid", 300);
        SteamAPI.SignInUser("ann");
        // Bob and cid are not on ann's friends page, yet her own row keeps its board-wide rank of
        // 2.
        Assert.Equal(new[] { "2 ann 500" }, Page(done => Board.RequestFriendsScoreboard(GameMode.Arcade, SkillLevel.Hard, 5, 1, 10, done)));
    }

    [Fact]
    public void CancelDropsPendingResults()
    {
        EngineHost.Reset();
        Upload("ann", 500);
        // Cancel runs before any frame is stepped, so the callback never fires and Page returns
        // null.
        Assert.Null(Page(done => { Board.RequestScoreboard(GameMode.Arcade, SkillLevel.Hard, 5, 1, 10, done); Board.Cancel(); }));
    }

    [Fact]
    public void BodyShowsLoadingThenOpensOneTimeBarPerEntry()
    {
        EngineHost.Reset();
        SceneUtils.LoadLocalizations();
        ScoreboardBody body = LeaderboardRun.Scoreboard();
        GameObject loading = body.transform.Find("Loading").gameObject;
        body.ClearScoreboard();
        EngineHost.Step(10);
        // The second clear restarts the wait: 39 frames after the first clear the indicator is
        // still hidden, and it shows only 31 frames after the second.
        body.ClearScoreboard();
        EngineHost.Step(29);
        Assert.False(loading.activeSelf);
        EngineHost.Step(2);
        Assert.True(loading.activeSelf);
        // Once the heading is switched to time, 3725 s shows as "1:02:05" (1 h, 2 min, 5 s) and
        // 125 s as "02:05".
        body.DisplayScoreboard(new List<ScoreItem> { new ScoreItem { Position = 1, PlayerName = "ann", Score = 3725 }, new ScoreItem { Position = 2, PlayerName = "bob", Score = 125 } }, true);
        var heading = body.GetComponentInChildren<ScoreboardHeading>();
        heading.SetScoreOrTime(false);
        EngineHost.Step(22);
        ScoreBar[] bars = body.GetComponentsInChildren<ScoreBar>();
        Assert.False(loading.activeSelf);
        Assert.Equal(new[] { "1 | 1:02:05 | ann", "2 | 02:05 | bob" }, bars.Select(LeaderboardRun.Texts));
        // After 22 frames the first bar has fully opened while the second is still growing, so the
        // bars open one after another.
        Assert.True(bars[0].transform.localScale.y == 1f && bars[1].transform.localScale.y < 1f);
        Assert.Equal("Rank | Time | Name", LeaderboardRun.Texts(heading));
    }
}
