/*
 * Plays levels in survival mode, set through SetGameMode in setUp, and also runs arcade surges and
 * mixer games. The scripts add injected events such as "alienoidsurge", "waveclear" and
 * "mixer:Call:viewer" to key presses. Spawns are checked by counting log lines that end in " in"
 * or " out". Surge tick timing is checked by parsing the tick lines. Best survival times are
 * checked after reloading the saved settings.
 */
using System.Linq;
using HSGlobals;
using UnityEngine;
using Xunit;
using static TestGame;

// Survival, the arcade surges, their enemies, the wave clear and the mixer game, played through
// the example's level scenes and host with the mode set as the menus set it.
public class SurvivalTests
{
    static void Survival(PlayerSettings player) => player.SetGameMode(GameGlobals.GameMode.Horde);

    [Fact]
    public void SurvivalRunSpawnsFasterUntilEnergyRunsOutAndSavesTheBestTime()
    {
        // With no input, the ship takes hits until its energy runs out after about 24 s.
        var log = Run("Level01", "", 1750, Survival);

        // Two rows of three droids, 300 inside each edge of the world.
        foreach (string row in new[] { " at (-500, ", " at (500, " })
        {
            // Only frame-1 spawn lines count, and there must be three droids in each row.
            Assert.Equal(3, log.Count(l => l.StartsWith("[1] Powerdroid") && l.Contains(row) && l.EndsWith(" in")));
        }
        InOrder(log, "drew Text: SURVIVAL", "drew Text: SURVIVAL GOAL 01:00", "Scenery: Tower", "Scene light: dimming", "Scene light: night",
            "Energy: 0", "Play state: GameOver", "Best survival time 24 s", "Saved");
        foreach (string foe in new[] { "Horde", "Meteorite", "SpinnerRocket", "PowerUp", "Hunter", "Sentient" })
        {
            Assert.Contains(log, l => l.Contains("] " + foe + " ") && l.EndsWith(" in"));
        }
        // No tick after 20 s waits as long as one before 12 s did.
        var ticks = log.Where(l => l.Contains("Surge tick at ")).Select(l => l.Split(' ')).Select(w => (at: float.Parse(w[4]), next: float.Parse(w[8]))).ToList();
        Assert.All(ticks.Where(t => t.at > 20f), t => Assert.True(t.next < ticks.Where(e => e.at < 12f).Max(e => e.next)));
        PlayerSettingManager.Instance.Load(GameGlobals.PlayerNumber, null);
        // Reloading first means the 24 is read back from what was saved, keyed by mode, level 1
        // and Normal.
        Assert.Equal(24, Player.GetBestSurvivalTime(GameGlobals.GameMode.Horde, 1, GameGlobals.SkillLevel.Normal));
    }

    [Fact]
    public void SurvivalGoalIsASecondPastASavedBestOverTheMinute()
    {
        var log = Run("Level01", "", 130, p =>
        {
            Survival(p);
            p.SetBestSurvivalTime(GameGlobals.GameMode.Horde, 1, GameGlobals.SkillLevel.Normal, 75);
            PlayerPrefs.Save();
        });

        // A saved best of 75 s is 01:15, so the goal one second past it reads 01:16, drawn at
        // frame 121.
        Assert.Contains("[121] drew Text: SURVIVAL GOAL 01:16", log);
    }

    [Fact]
    public void ArcadeSurgeComesWithFiveTargetsLeftAndStopsAtNone()
    {
        // The surge is forced at frame 450 while the ship shoots the targets down to none.
        var log = Run("Level01", "330-600:Space 420-435:UpArrow 440-560:RightArrow 525-556:DownArrow 450:alienoidsurge", 600);

        InOrder(log, "Surge Started", "Surge state: Surge", "Horde at", "Surge state: AlienoidSurge", "AlienoidSurge at",
            "Ground target destroyed, 1 left", "Surge state: Surge", "Surge Ended", "Surge state: Disabled");
        // No tick line may follow the first Disabled line.
        Assert.DoesNotContain(log.SkipWhile(l => !l.Contains("Surge state: Disabled")), l => l.Contains("Surge tick"));
    }

    [Fact]
    public void SurgeEnemiesComeGoAndStayPooled()
    {
        var log = Run("Level02", "330-1300:Space 500:alienoidsurge 540-547:UpArrow 740-750:DownArrow", 1300);

        InOrder(log, "SpinMine at (-300, 0) in", "Hunter at (298, 0) in", "EnemyDestroyed Hunter", "Surge state: AlienoidSurge",
            "AlienoidSurge at (950, 22) in", "AlienoidSurge at (-273, 22) out", "AlienoidSurge at (-950, 53) out", "EnemyDestroyed SpikeMine",
            "Alienoid at (-210, 80) in", "Alienoid at (-211, -68) out");
        // The ship-relative horde ends inside the left edge, the carrier's crosses the world.
        Assert.Contains("[649] Horde at (-650, -66) out", log);
        Assert.Contains("[678] Horde at (-950, 15) out", log);
        // Exactly three SpinMines are spawned in the whole run.
        Assert.Equal(3, log.Count(l => l.Contains("] SpinMine") && l.EndsWith(" in")));
        foreach (string pooled in new[] { "] Horde ", "] AlienoidSurge " })
        {
            int live = 0;
            // Keeps a running count, adding one for each " in" and subtracting one for each "
            // out"; in, in, out gives 1, 2, 1. It must stay between 0 and 4, so no more than four
            // are live at once and none goes out that never came in.
            Assert.All(log.Where(l => l.Contains(pooled)), l => Assert.InRange(live += l.EndsWith(" in") ? 1 : -1, 0, 4));
        }
    }

    [Fact]
    public void WaveClearSlowsTimeDropsBombsAndOnABombShowsTheBannerAndResetsTheSpawnClock()
    {
        // The wave clear is forced at frame 700 while the ship dives.
        var log = Run("Level01", "700:waveclear 700-713:DownArrow", 820, Survival);

        // The clear drops three smart bombs on the very next frame.
        Assert.Equal(3, log.Count(l => l.StartsWith("[701] PowerUp SmartBomb")));
        InOrder(log, "[701] Time scale: 0.65", "Time scale: 1", "Spawn clock set to 25.0 s", "drew Text: WAVE COMPLETE");
    }

    [Fact]
    public void MixerViewersSpawnTaggedFoesAndKillsAndDodgesScoreForTheHost()
    {
        // Each mixer item names a call and the viewer who made it; StartNewMixerGame(1) in setUp
        // starts the hosted game.
        var log = Run("Level01", "380-392:UpArrow 400:mixer:FireHordeEnemy:ann 418-425:LeftArrow 440-660:Space 460:mixer:FireHordeEnemy:bob "
            + "480:mixer:FireSentient:cat 500:mixer:LaunchBuddy:ann 520:mixer:DropPowerUpEnergy:bob 540:mixer:LaunchFormation:cat "
            + "560:mixer:FireSauceroid:ann 580:mixer:FireMixeroid:bob 600:mixer:FireMeteorite:cat 620:mixer:FireRocket:ann 630:mixer:FireDragon:kim 640:mixer:FireHunter:bob", 660,
            p => p.StartNewMixerGame(1));

        // The top-5 counts are calls made by each viewer: ann four (horde, buddy, sauceroid,
        // rocket), bob four (horde, power-up, mixeroid, hunter), cat three; kim's unknown call
        // adds nothing.
        InOrder(log, "[1] drew Text: 0001000", "Sidebars: Attackers top 5:  | Attacker stats: ", "Horde of ann at (900, 32) in",
            "Host score 1500", "dodges 1", "Host score 1600", "Horde of ann at (501, 32) out", "drew Text: 0001600", "Sidebars: Attackers top 5: ann 4, bob 4, cat 3");
        foreach (string spawn in new[] { "Sentient of cat", "Powerdroid Buddy of ann", "PowerUp Energy of bob", "Enemy of cat", "Sauceroid of ann",
            "Mixeroid of bob", "Meteorite of cat", "SpinnerRocket of ann", "Hunter of bob" })
        {
            Assert.Contains(log, l => l.Contains(spawn));
        }
        // A call the game does not have is logged and skipped.
        InOrder(log, "Unknown mixer call FireDragon from kim", "Hunter of bob");
        // Shot, ann's horde went back to the pool where it was hit; bob's, launched with the ship
        // facing left, ends inside the right edge.
        Assert.Contains("[656] Horde of bob at (650, 79) out", log);
        // The Mixeroid's speed must be 250 to one decimal place.
        Assert.Equal(250f, Object.FindObjectOfType<Mixeroid>().GetComponent<Rigidbody2D>().velocity.magnitude, 1);
    }
}
