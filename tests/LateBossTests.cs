using System;
using System.Collections.Generic;
using System.Linq;
using HSGlobals;
using UnityEngine;
using Xunit;
using static TestGame;
using Object = UnityEngine.Object;

// The bosses of levels 7 to 12, fought in boss-run mode (which skips the ground targets and drops
// bonuses) through the example's level scenes and host. The example logs each hit on a boss part
// with its flash and gauge.
public class LateBossTests
{
    static readonly List<PowerUp> Seen = new List<PowerUp>();
    static int _bonuses;

    // Runs the level's boss battle; look is called at the start of each frame.
    static List<string> Fight(int level, string script, int frames, Action look = null)
    {
        Seen.Clear();
        _bonuses = 0;
        Action watch = () =>
        {
            // A bonus counts if it first shows beside a boss part, which dropped it.
            foreach (PowerUp bonus in Object.FindObjectsOfType<PowerUp>().Where(p => p.BouncingPowerUp && !Seen.Contains(p)))
            {
                Seen.Add(bonus);
                _bonuses += Object.FindObjectsOfType<PartLog>().Any(p => Vector2.Distance(p.transform.position, bonus.transform.position) < 20f) ? 1 : 0;
            }
            look?.Invoke();
        };
        return Run($"Level{level:00}", script, frames, p => p.SetGameMode(GameGlobals.GameMode.BossRun), look: watch);
    }

    // The battle ends with the boss's last target counted down, bonuses dropped on the way.
    static void Destroyed(List<string> log, params string[] fight)
    {
        InOrder(log, new[] { "Play state: BossBattle" }.Concat(fight).Concat(new[] { "Boss Destroyed", "Play state: BossDestroyed" }).ToArray());
        Assert.Equal(0, Object.FindObjectOfType<TargetHandler>().TargetsRemaining);
        Assert.True(_bonuses > 0);
    }

    [Fact]
    public void EnergizerFallsWithItsEyesAndShellsAndADestroyedEyeStopsFiring()
    {
        bool eyesFired = false, deadEyeArmed = false;
        var log = Fight(7, "390-679:Space 829-1119:Space 1369-1559:Space 1709-2040:Space", 2040, () =>
        {
            EnergizerEye[] eyes = Object.FindObjectsOfType<EnergizerEye>();
            eyesFired |= Object.FindObjectsOfType<EnemyFire>().Any(f => f.GetComponentInParent<EnergizerEye>() != null);
            deadEyeArmed |= eyes.Any(e => e.IsDestroyed && e.AllowFire);
        });

        Destroyed(log, "Shell hit, 20% damage, flashing, gauge 19.2 wide", "Shell destroyed", "Eye destroyed", "Eye destroyed", "Shell destroyed", "Sound: Eliminated");
        Assert.True(eyesFired);
        Assert.False(deadEyeArmed);
    }

    [Fact]
    public void WormLosesItsShellsThenItsFleshAndFallsWithItsLastPiece()
    {
        int piecesLeftAtTheEnd = -1;
        bool fleshFired = false;
        var log = Fight(8, "330-1320:Space 560:LeftArrow 710:RightArrow", 1320, () =>
        {
            fleshFired |= Object.FindObjectsOfType<EnemyFire>().Any(f => f.GetComponentInParent<PythargFlesh>() != null);
            if (piecesLeftAtTheEnd < 0 && Object.FindObjectOfType<GameplayManager>().CurrentState == GameplayManager.GameplayState.BossDestroyed)
            {
                piecesLeftAtTheEnd = Object.FindObjectsOfType<PythargSegment>().Length;
            }
        });

        Destroyed(log, "(Clone) hit, 50% damage, flashing, gauge 12 wide", "Sound: SirenAlert", "PythargBody(Clone) hit", "Sound: Explosion5",
            "GameEvent: EnemyDestroyed PythargControl");
        Assert.True(fleshFired);
        Assert.Equal(0, piecesLeftAtTheEnd);
        Assert.Single(log, l => l.Contains("EnemyDestroyed PythargControl"));
    }

    [Fact]
    public void SpirokBodyOpensToFireAndItsBeamsComeOutOnceItsBladesAreGone()
    {
        bool beamOn = false;
        var log = Fight(9, "330-1130:Space 1156-2120:Space 330-333:UpArrow 1096-1099:DownArrow 1167-1170:UpArrow", 2120, () => beamOn |= Object.FindObjectOfType<EnemyPlasmaBolt>()?.GetComponent<SpriteRenderer>().size.x > 40f);

        Destroyed(log, "Blade hit, 50% damage, flashing", "Blade destroyed", "Sound: SirenAlert", "Sound: BeamEngage", "Body hit, 10% damage, flashing",
            "Body destroyed", "Sound: Eliminated");
        Assert.True(beamOn);
    }

    [Fact]
    public void BlasteraxHuntsTheShipFiringItsCannonsAndExplodes()
    {
        var log = Fight(10, "330-2260:Space 800:LeftArrow", 2260);

        Destroyed(log, "Sound: Lazer5", "Blasterax(Clone) hit, 5% damage, flashing, gauge 22.8 wide", "GameEvent: EnemyDestroyed BlasteraxControl", "Blasterax(Clone) destroyed");
        Assert.DoesNotContain(log, l => l.Contains("EnemyDestroyed BlasteraxControl at (0, 0)"));
    }

    [Fact]
    public void SpiderNestOpensItsDoorsAndFallsWithItsLastSpider()
    {
        // Sweeps up and down through the spiders' heights.
        string sweeps = string.Concat(Enumerable.Range(0, 29).Select(i => $" {342 + 72 * i}-{413 + 72 * i}:{(i % 2 == 0 ? "DownArrow" : "UpArrow")}"));
        var steps = new SpiderSteps();
        var log = Fight(11, "370-2400:Space 330-341:UpArrow" + sweeps, 2400, steps.Look);

        Destroyed(log, "Spider(Clone) hit, 50% damage, flashing", "Spider(Clone) destroyed", "GameEvent: EnemyDestroyed Spider");
        Assert.Equal(6, log.Count(l => l.Contains("EnemyDestroyed Spider")));
        Assert.All(GameObject.FindGameObjectsWithTag(GameGlobals.GameObjectTags.SpiderDoors), d => Assert.Equal(d.GetComponent<SpiderDoor>().OpenSprite, d.GetComponent<SpriteRenderer>().sprite));
        // From doors right of the centre, spiders cross it, walking (no jumps).
        Assert.True(steps.Leftmost < -100f);
        Assert.InRange(steps.Fastest, 0.1f, 5f);
    }

    [Fact]
    public void SpidersWalkBackTowardTheCentre()
    {
        // A spider left of the centre turns to a target nearer to it.
        var steps = new SpiderSteps();
        Fight(11, "370-900:Space", 1200, steps.Look);

        Assert.InRange(steps.Fastest, 0.1f, 5f);
    }

    // The spiders' largest step in x from one frame to the next, and the leftmost x they reach.
    class SpiderSteps
    {
        readonly Dictionary<Spider, float> _lastX = new Dictionary<Spider, float>();
        public float Fastest, Leftmost;

        public void Look()
        {
            foreach (Spider spider in Object.FindObjectsOfType<Spider>())
            {
                float x = spider.transform.position.x;
                Fastest = Mathf.Max(Fastest, _lastX.TryGetValue(spider, out float was) ? Mathf.Abs(x - was) : 0f);
                Leftmost = Mathf.Min(Leftmost, _lastX[spider] = x);
            }
        }
    }

    [Fact]
    public void MechoidTurnsIntoTheAlienoidWhenItsBlastersAreGone()
    {
        var log = Fight(12, "330-2600:Space 330-336:UpArrow 1240-1252:DownArrow 1400:LeftArrow 1510-1519:UpArrow", 2600);

        Destroyed(log, "Sound: LazerMechoidBlaster", "MechoidBlaster hit, 20% damage, flashing, gauge 19.2 wide", "EnemyDestroyed BlasterControl", "EnemyDestroyed BlasterControl",
            "EnemyDestroyed BlasterControl", "EnemyDestroyed BlasterControl", "Sound: AlienoidScream", "AlienoidMaster(Clone) hit, 10% damage, flashing",
            "AlienoidMaster(Clone) destroyed", "GameEvent: EnemyDestroyed MechoidControl");
    }
}
