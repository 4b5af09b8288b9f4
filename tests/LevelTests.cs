using System;
using System.Collections.Generic;
using HSGlobals;
using UnityEngine;
using Xunit;

// Level01 played through the example's scene builder and host, as `dotnet run --project example`
// plays it.
public class LevelTests
{
    // Shoots the three ground targets (climbing, boosting across the world's edge, diving), then
    // turns back and climbs to the boss and shoots it.
    const string LevelScript = "330-2200:Space 420-435:UpArrow 440-560:RightArrow 525-556:DownArrow 1160-1175:LeftArrow 1180-1195:UpArrow";
    // Two shots at the first target, then turns back and forth in its guns' and enemies' way.
    const string GameOverScript = "330-340:Space 380-395:LeftArrow 500-515:RightArrow 620-635:LeftArrow 740-755:RightArrow 860-875:LeftArrow 980-995:RightArrow 1100-1115:LeftArrow";

    static PlayerSettings Player => TestGame.Player;

    static List<string> Play(string script, int frames, Action<PlayerSettings> setUp = null) =>
        TestGame.Run("Level01", script, frames, setUp);

    static void InOrder(List<string> log, params string[] parts) => TestGame.InOrder(log, parts);

    [Fact]
    public void LevelStartsWithCardBannerAndWarpIn()
    {
        var log = Play("", 340);

        InOrder(log, "Music: MusicGameplay01", "drew Text: 1A", "drew Text: DESTROY GROUND TARGETS", "Sentinel warps in", "Play state: Targets");
    }

    [Fact]
    public void ShipTurnsClimbsDivesAndBoostsAcrossTheWrappingWorld()
    {
        var log = Play("330-480:RightArrow 360-375:UpArrow 400-415:DownArrow 500-515:LeftArrow", 540);

        InOrder(log, "Ship: Right, boosting at", "Ship: Right, climbing, boosting", "Ship: Right, diving, boosting",
            "Ship: Right, boosting at (-800, 0), camera x -800", "Ship: Left at");
        Transform ship = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Sentinel).transform;
        Assert.Equal(ship.position.x, Camera.main.transform.position.x);
    }

    [Fact]
    public void ShotsDestroyGroundTargetsAndScoreThroughTheMultiplier()
    {
        var log = Play(LevelScript, 520);

        InOrder(log, "Ground target destroyed, 2 left", "Score: 10 x32 = 320", "Ground target destroyed, 1 left");
        Assert.True(GameObject.Find("GroundTarget2").GetComponent<Armour>().destroyed);
    }

    [Fact]
    public void BossBattleEndsInTheDestructSequenceEarnsMedalsAndAPressLeadsToTheTitleWithTheNextLevelOpen()
    {
        // Medal 2 from an earlier run stays; this run destroys no formation, dodges none and boosts
        // once. After the level: a press, then the title's press, Play and the next level in the
        // mission menu.
        var log = Play(LevelScript + " 2250:Space 2300:Space 2400:Space 2430:RightArrow", 2470,
            _ => { PlayerPrefs.SetString("0_Medals", "01"); PlayerSettingManager.Instance.Load(GameGlobals.PlayerNumber, null); });

        InOrder(log, "Ground target destroyed, 0 left", "Boss Intro", "drew Text: GUARDIAN DETECTED", "Music: MusicBoss01",
            "Camera flies through x -550", "Play state: BossBattle", "DualCannon hit, 10% damage, flashing, gauge 21.6 wide", "DoorBossShot(Clone) at",
            "EnemyDestroyed DualCannon at (-550, 0)", "Boss Destroyed", "Time scale: 0.5", "Sentinel warps out",
            "Play state: DestructSequence", "Level 1 completed in Arcade Normal", "Scene loaded: LevelComplete",
            "Music: MusicLevelComplete", "Scene loaded: Title", "Menu: MenuMissionSelect", "drew Text: <1B>", "drew Text: PLAY");
        Assert.DoesNotContain(log, line => line.Contains("PLAY (disabled)"));
        PlayerSettingManager.Instance.Load(GameGlobals.PlayerNumber, null);
        Assert.True(Player.MissionRecords.ArcadeMissionData(GameGlobals.SkillLevel.Normal)[1].IsUnlocked);
        Assert.StartsWith("11001", PlayerPrefs.GetString("0_Medals"));
    }

    [Fact]
    public void HitsTakeEnergyUntilGameOverSavesTheHiScoreAndReturnsToTitle()
    {
        var log = Play(GameOverScript, 1700);

        InOrder(log, "Sentinel hit by", "Energy: 9", "Energy: 0", "Play state: GameOver", "Saved, hi-score 2", "drew Text: GAME OVER", "Scene loaded: Title");
        PlayerSettingManager.Instance.Load(GameGlobals.PlayerNumber, null);
        Assert.Equal(2, Player.HiScore);
    }

    [Fact]
    public void PauseMenuSetsTheMusicOpensTheControlsAndResumes()
    {
        // Pauses, turns the music down, opens the controls and goes back, then resumes.
        var log = Play("400:P 440:LeftArrow 450:UpArrow 460:Return 490:Escape 520:P", 560);

        InOrder(log, "Menu: MenuPause", "Time scale: 0", "drew Text: PAUSED", "Music volume: 0.18", "drew Text: < 9 >",
            "focus: PauseControls", "Menu: MenuControls", "drew Text:  CONTROLS ", "Menu: MenuPause", "Time scale: 1");
        // The level timer leaves out the 120 paused frames.
        Assert.Equal((559 - 120) / 60f, Player.CurrentTimer, 3);
        PlayerSettingManager.Instance.Load(GameGlobals.PlayerNumber, null);
        Assert.Equal(VolumeLevel.Level9, Player.MusicVolume);
    }

    [Fact]
    public void UnpluggingThePadFreezesTheLevelUntilItIsBack()
    {
        var log = Play("400:detach 460:attach", 480);

        InOrder(log, "SystemPrompt: A wireless controller has been disconnected", "Time scale: 0", "SystemPrompt cancelled", "Time scale: 1");
    }

    [Fact]
    public void HudTimerCountsFromTheLevelStartAndTimesTheGameEvents()
    {
        // The previous level's 2:05 is not shown.
        var log = Play("330-345:Space", 400, player => player.CurrentTimer = 125f);

        Assert.DoesNotContain("[1] drew Text: 05", log);
        InOrder(log, "[1] drew Text: 00", "GameEvent: Multiplier 1 t=5.7", "[361] drew Text: 06");
        Assert.Equal(399 / 60f, Player.CurrentTimer, 3);
    }
}
