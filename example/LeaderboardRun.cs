// The Leaderboard run: uploads name=score pairs to the Arcade, Hard, level 5 board ("Arcade-Hard-2B"),
// each as that user, reads the board back through the game's leaderboard and shows the page in a scoreboard body.
using System.Collections.Generic;
using System.Linq;
using HyperSentinel.Leaderboard;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using static HSGlobals.GameGlobals;
using static Scenes;

public static class LeaderboardRun
{
    static readonly HashSet<Transform> _shown = new HashSet<Transform>();

    public static int Run(IEnumerable<string> pairs)
    {
        EngineHost.Reset();
        SceneUtils.LoadLocalizations();
        ILeaderboard board = LeaderboardController.GetController.Leaderboard;
        foreach (string[] pair in pairs.Select(p => p.Split('=')))
        {
            // The upload reaches the server on the next callback run, as the signed-in user.
            SteamAPI.SignInUser(pair[0]);
            board.UpdateHighScorePerLevel(GameMode.Arcade, SkillLevel.Hard, 5, int.Parse(pair[1]));
            EngineHost.Step(2);
        }
        List<ScoreItem> page = null;
        board.RequestScoreboard(GameMode.Arcade, SkillLevel.Hard, 5, 1, 10, items => page = Print("Arcade-Hard-2B, ranks 1-10:", items));
        board.RequestYourScore(GameMode.Arcade, SkillLevel.Hard, 5, item => Print("Your entry:", new List<ScoreItem> { item }));
        EngineHost.Step(2);
        board.RequestFriendsScoreboard(GameMode.Arcade, SkillLevel.Hard, 5, 1, 10, items => Print("Friends:", items));
        EngineHost.Step(2);

        var scoreboard = Scoreboard();
        scoreboard.ClearScoreboard();
        Watch(scoreboard.gameObject, 40);
        scoreboard.DisplayScoreboard(page, false);
        Watch(scoreboard.gameObject, 60);
        return 0;
    }

    // A scoreboard body with its loading message, a heading above the rows and a three-column bar prefab.
    public static ScoreboardBody Scoreboard()
    {
        var body = Obj("ScoreboardBody");
        body.AddComponent<RectTransform>().sizeDelta = new Vector2(400f, 20f);
        Add<Text>(Obj("Loading", body), t => t.text = "loading").gameObject.SetActive(false);
        Columns(Obj("Heading", body, 0f, 20f)).AddComponent<ScoreboardHeading>();
        var bar = Prefab("ScoreBar", b =>
        {
            b.AddComponent<RectTransform>();
            Art(Columns(b), 20f);
            Add<ScoreBar>(b).GetComponent<ScoreBarRotator>().AutoStart = false;
        });
        return Add<ScoreboardBody>(body, s => { s.ScoreBarPrefab = bar.GetComponent<ScoreBar>(); s.ScoreBarRotatorDelayTime = 0.1f; });
    }

    static GameObject Columns(GameObject row)
    {
        foreach (string column in new[] { "Pos", "Score", "Name" })
        {
            Add<Text>(Obj(column, row));
        }
        return row;
    }

    public static string Texts(Component row) => string.Join(" | ", row.GetComponentsInChildren<Text>().Select(x => x.text));

    static List<ScoreItem> Print(string title, List<ScoreItem> items)
    {
        EngineHost.Log(title);
        items.ForEach(s => EngineHost.Log($"  {s.Position,3}  {s.PlayerName,-12} {s.Score}"));
        return items;
    }

    // Logs the heading, the loading message and each bar, with its texts, as it first shows fully.
    static void Watch(GameObject body, int frames)
    {
        for (int end = Time.frameCount + frames; Time.frameCount < end; )
        {
            EngineHost.Step();
            foreach (Transform t in body.transform)
            {
                if (t.gameObject.activeSelf && t.localScale.y >= 1f && _shown.Add(t))
                {
                    EngineHost.Log($"[{Time.frameCount}] drew {t.name} at y={t.localPosition.y}: {Texts(t)}");
                }
            }
        }
    }
}
