using System;
using System.Collections.Generic;
using System.Linq;
using HSGlobals;
using UnityEngine;
using Xunit;

// The guardians of levels 2, 3, 5 and 6, fought in boss-run mode (the ground targets do not count) in
// the example's level scenes: each comes in, fires, flashes and shows its gauge when hit, drops
// bonuses and, destroyed, counts down the boss targets so that the game reaches BossDestroyed.
public class EarlyBossTests
{
    // Returns the name of every object that was active during the fight.
    static HashSet<string> Fight(string level, string script, int frames, params string[] inOrder)
    {
        var seen = new HashSet<string>();
        var log = TestGame.Run(level, script, frames, player => player.SetGameMode(GameGlobals.GameMode.BossRun),
            look: () => seen.UnionWith(UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.name)));
        TestGame.InOrder(log, inOrder.Append("Boss Destroyed").ToArray());
        Assert.Equal(0, UnityEngine.Object.FindObjectOfType<TargetHandler>().TargetsRemaining);
        Assert.Contains("EnemyGauge", seen);
        Assert.Contains("PowerUp-Bonus(Clone)", seen);
        return seen;
    }

    [Fact]
    public void DoorBossKilledDuringTheCameraFlyByFallsOnceAndTheLevelCompletes()
    {
        // The ship flies at the door and fells the boss before the camera is back on it.
        var log = TestGame.Run("Level01", "330-900:Space 330-420:LeftArrow", 1290, player => player.SetGameMode(GameGlobals.GameMode.BossRun));

        TestGame.InOrder(log, "Camera flies through x -550, 101", "Boss Destroyed", "Level 1 completed in BossRun", "Scene loaded: LevelComplete");
        Assert.Single(log, line => line == "Boss Destroyed");
    }

    [Fact]
    public void SaucersLoseTheirShellsThenExplode()
    {
        var seen = Fight("Level02", "600-1600:Space 700-716:UpArrow 793-802:DownArrow 816-839:DownArrow 1027-1055:UpArrow 1360-1386:DownArrow", 1600,
            "Saucer(Clone) hit, 5% damage", "Sound: ExplosionCrunch", "Saucer(Clone) hit, 80% damage, flashing",
            "EnemyDestroyed Sauceroid", "EnemyDestroyed Sauceroid");

        Assert.Contains("SaucerShellExplosion(Clone)", seen);
    }

    [Fact]
    public void TrianoidRisesToTheCentreFiresAndSpinsOut()
    {
        var seen = Fight("Level03", "840-851:DownArrow 870-1610:Space 1531-1558:UpArrow 1573-1577:DownArrow", 1610,
            "Trianoid(Clone) hit, 10% damage, flashing", "Sound: Eliminated", "EnemyDestroyed TrianoidControl");

        Assert.Contains("FireLong(Clone)", seen);
    }

    [Fact]
    public void ViperLosesItsShellThenItsBodyBesideTheSaucers()
    {
        // Turns back twice to finish a saucer it has flown past.
        var seen = Fight("Level05", "560-573:UpArrow 600-1450:Space 913-915:DownArrow 945-947:LeftArrow 1000-1022:DownArrow 1400-1402:RightArrow 1413-1416:UpArrow", 1450,
            "EnemyDestroyed ViperShell", "Viper(Clone) hit, 50% damage", "Body hit, 20% damage, flashing", "EnemyDestroyed ViperBody");

        Assert.Contains("ViperShot(Clone)", seen);
    }

    [Fact]
    public void BattleOrbsSendOutSentientsAtHalfDamage()
    {
        var seen = Fight("Level06", "600-1150:Space", 1150,
            "BattleOrb(Clone) hit, 50% damage, flashing", "EnemyDestroyed BattleOrb", "EnemyDestroyed BattleOrb");

        Assert.Contains("Sentient(Clone)", seen);
    }

    [Fact]
    public void BattleOrbsExplodeAndGoInASceneWithoutCurtains()
    {
        // Once the scene is built the curtains lose their tag, so the orbs find none.
        Action untag = () => { GameObject curtains = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Curtains); if (curtains != null) curtains.tag = "Untagged"; };
        TestGame.Run("Level06", "600-1150:Space", 1250, player => player.SetGameMode(GameGlobals.GameMode.BossRun), look: untag);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BattleOrb>());
    }
}
