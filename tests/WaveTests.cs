using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

// The levels' opposition and pickups, played through the example's level scenes and host. The ship
// drifts right from x 104 at frame 330 and wraps to the world's left edge at about frame 608.
public class WaveTests
{
    [Fact]
    public void FormationsPassChangeShapeMakeAFastFinalPassAndExitOrFallToShots()
    {
        // Shoots the first ground target and the first formation, then lets the second one fly.
        var log = Run("Level01", "330-560:Space", 1200);

        InOrder(log, "Formation enters from the left at x -800", "Formation passes to x", "Formation takes pattern 1", "EnemyShot(Clone) at (306, 0) from Enemy(Clone)",
            "Score: 10 x32 = 320", "EnemyExplosion(Clone) at", "GameEvent: FormationDestroyed", "Formations destroyed this level: 1",
            "Powerdroid Buddy left behind at (526, -10)", "Formation removed", "Formation enters from the left", "Formation takes pattern 2",
            "Powerdroid gone", "Formation makes its final pass to x 524 at Rocket speed", "Formation exits to x 1200", "Formation's enemies scatter", "Formation removed");
        Assert.Equal(1, Player.CurrentLevelAggregates.FormationsDestroyed);
    }

    [Fact]
    public void PowerdroidDocksOnTheShipFiresItsLazersAndGoesAtTheBossCut()
    {
        // Dives under the formation's droid, then shoots the four ground targets at their heights.
        var log = Run("Level02", "330-332:DownArrow 400-1000:Space 420-439:UpArrow 615-644:DownArrow 730-744:UpArrow", 1000);

        InOrder(log, "Powerdroid ArcStreamer hangs under the formation", "Powerdroid ArcStreamer docked on the ship",
            "ArcStreamerLazer(Clone) at (283, -20) from Powerdroid", "Ground target destroyed, 0 left", "Play state: BossIntro", "Powerdroid gone");
        Assert.False(Object.FindObjectOfType<SentinelRender>().HasPowerdroidAttachments());
    }

    [Fact]
    public void CannonsAimFireTakeHitsExplodeDropTheirBonusAndCountAsTargets()
    {
        // Single, dual, spin and side cannons in turn, met at their heights.
        var log = Run("Level02", "330-1000:Space 440-455:UpArrow 620-650:DownArrow 760-775:UpArrow", 820);

        InOrder(log, "EnemyShot(Clone) at (240, 0) from GroundTarget1", "Score: 1, total 3", "EnemyDestroyed GroundCannon at (250, 0)",
            "Ground target destroyed, 3 left", "GunExplosion(Clone) at", "PowerUp-Bonus(Clone) at (250", "EnemyShot(Clone) at (632, 40) from GroundTarget2",
            "EnemyDestroyed DualCannon at (650, 40)", "Ground target destroyed, 2 left", "PowerUp-Bonus(Clone) at (650",
            "EnemyShot(Clone) at (-550, -32) from GroundTarget3", "EnemyDestroyed GroundCannon at (-550, -40)", "Ground target destroyed, 1 left",
            "EnemyShot(Clone) at (-160, 0) from GroundTarget4", "Ground target destroyed, 0 left", "GunExplosion(Clone) at (-154, 5)");
        Assert.Equal(4, log.Count(l => l.Contains(" from GroundTarget3")));
    }

    [Fact]
    public void AWreckedDualCannonBurnsUntilTheLevelIsLeft()
    {
        // Shoots the first target's dual cannon, then turns back and forth in the guns' way.
        bool burnsOnTitle = false;
        System.Action look = () => burnsOnTitle |= Object.FindObjectOfType<GameplayManager>() == null && Object.FindObjectOfType<GroundExplosion>() != null;
        var log = Run("Level04", "330-400:Space 380-395:LeftArrow 500-515:RightArrow 620-635:LeftArrow 740-755:RightArrow 860-875:LeftArrow 980-995:RightArrow 1100-1115:LeftArrow", 1900, look: look);

        InOrder(log, "EnemyDestroyed DualCannon at (250, 0)", "Play state: GameOver", "Scene loaded: Title");
        Assert.False(burnsOnTitle);
    }

    [Fact]
    public void SentryScansAndFiresShieldsBlockShotsAndSpawnersLaunchRocksAndRockets()
    {
        // Shoots a falling meteorite, then turns back to the shields below and above the ship's line.
        var log = Run("Level04", "340-351:UpArrow 355-400:Space 410-430:LeftArrow 475-497:DownArrow 500-530:Space 540-562:UpArrow 565-590:Space", 600);

        InOrder(log, "Sentry scans", "Sound: SentryDetect", "SpinnerRocket(Clone) at (-166, -4)", "Sentry fires its beam", "Sound: SentryLazer",
            "Meteorite(Clone) at (189, 160), ship at x 0", "MeteoriteFragment(Clone) at (252, 33)", "Sentry scans",
            "DeflectorShield blocks a shot", "ExplosionCircleBlast(Clone) at (-112, -28)", "SpinShield blocks a shot", "ExplosionCircleBlast(Clone) at (-114, 30)",
            "Meteorite(Clone) at (-179, 160), ship at x -47");
        Assert.Equal(4, log.Count(l => l.Contains("MeteoriteFragment(Clone) at")));
    }

    [Fact]
    public void SentryBodyIsSolidNotHarmful()
    {
        // Climbs into the sentry's height and flies through it.
        var log = Run("Level04", "330-350:LeftArrow 355-377:UpArrow", 480);

        InOrder(log, "Sound: SentryDetect", "ExplosionCircleBlast(Clone) at (-136, 58)");
        Assert.DoesNotContain("Sentinel hit by Sentry", log);
    }

    [Fact]
    public void PickupsDoWhatTheySayAndTimeOut()
    {
        var log = Run("Level03", "", 1100);

        InOrder(log, "Collected PowerUp-Bonus(Clone)", "Score: 200, total 200", "Collected PowerUp-Mega-Bonus(Clone)", "Score: 1000, total 1200",
            "Energy: 8", "Collected PowerUp-Energy(Clone)", "Energy: 10", "Collected PowerUp-Invincible(Clone)", "Sentinel invincible to Enemy(Clone)",
            "PowerUp-Bonus(Clone) timed out");
        Assert.DoesNotContain(log.Skip(log.IndexOf("Collected PowerUp-Invincible(Clone)")), l => l.StartsWith("Sentinel hit by"));
        Assert.Equal(10, Player.CurrentEnergy);
        InOrder(log, "Collected PowerUp-SmartBomb(Clone)", "EnemyDestroyed GroundCannon at (250, 0)", "Score: 10 x32 = 320", "Score: 10 x32 = 320, total 2481",
            "EnemyExplosion(Clone) at (250, 0)", "ExplosionStar4(Clone) at", "ExplosionCircleBlast(Clone) at (250, 0), growing to 3", "Bomb at (350, 0) from SmartBomb(Clone)",
            "GameEvent: FormationDestroyed");
        // The next ground target is off screen.
        Assert.Equal(0, GameObject.Find("GroundTarget2").GetComponent<Armour>().damageLevel);
    }
}
