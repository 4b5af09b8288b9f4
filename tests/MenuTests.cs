/*
 * Drives the title screen and its side scenes through TestGame.Run, then checks that expected log
 * lines appear in order. Script items give a frame, or a range of frames, and a key or pad event,
 * so focus moves follow the timing in the file's opening comment. SeedProgress is passed as setUp
 * where a test needs saved medals and missions. Some tests chain two runs, and the relaunch run
 * keeps the previous settings folder.
 */
using System;
using System.Globalization;
using HSGlobals;
using UnityEngine;
using Xunit;
using static TestGame;

// The title screen, its menus and small scenes, run through the example's builders and host.
// The main menu is in view from about frame 90 after a press at frame 5.
public class MenuTests
{
    // Saved progress: level 1 medals 1 and 3, all five of level 2; 1A and 1B done in arcade normal.
    static void SeedProgress(PlayerSettings _)
    {
        // Five characters per level: "10100" holds level 1's medals and "11111" level 2's.
        PlayerPrefs.SetString("0_Medals", "1010011111");
        PlayerPrefs.SetString("0_Missions_Arcade_Normal", "22");
        PlayerPrefs.Save();
        // Run loaded the settings before setUp, so without this reload the in-memory player would
        // miss the values just written.
        PlayerSettingManager.Instance.Load(GameGlobals.PlayerNumber, null);
    }

    [Fact]
    public void FirstLaunchWaitsForAPressThenShowsTheMenuAndHiScore()
    {
        // Saved inside setUp so the title's hi-score reads 1234, drawn padded to seven digits as
        // "0001234".
        var log = Run("Title", "5:Space", 100, p => { p.HiScore = 1234; PlayerSettingManager.Instance.Save(GameGlobals.PlayerNumber); });

        InOrder(log, "Music: MusicTheme", "Scene loaded: Title", "drew Text: HI", "drew Text: 0001234", "Menu: MenuMain");
        // The menu appears only after the last load of Title, not during the first one.
        Assert.True(log.FindIndex(l => l.StartsWith("Menu:")) > log.LastIndexOf("Scene loaded: Title"));
    }

    [Fact]
    public void MainMenuRingAndItsOptions()
    {
        // Down steps Options, Tutorial, DLC and Quit, then wraps to Play. Right from Play reaches
        // Profile and then Kickstarter, and Up from Play reaches Quit and then DLC, so the ring
        // runs both ways.
        var log = Run("Title", "5:Space 100:DownArrow 110:DownArrow 120:DownArrow 130:DownArrow 140:DownArrow 150:RightArrow 160:RightArrow 170:Space "
            + "180:LeftArrow 190:LeftArrow 200:UpArrow 210:UpArrow 220:Space 240:Space 340:UpArrow 350:Space", 400);

        InOrder(log, "focus: Options", "focus: Tutorial", "focus: DLC", "focus: Quit", "focus: Play", "focus: Profile", "focus: Kickstarter", "OpenURL:",
            "focus: Play", "focus: Quit", "focus: DLC", "SystemPrompt: the store service is not available", "drew Text: BACK", "Scene loaded: Title",
            "focus: Quit", "Application.Quit");
        // The mixer and leaderboard entries never take focus on this ring.
        Assert.DoesNotContain(log, l => l.Contains("focus: Mixer") || l.Contains("focus: Leaderboards"));
    }

    [Fact]
    public void ProfileAsksForAPressAgain()
    {
        // The Profile press reloads Title and asks for a press again; the Z at frame 150 is that
        // press, which signs in and brings the menu back.
        var log = Run("Title", "5:Space 100:RightArrow 110-110:Space 150:Z", 240);

        InOrder(log, "focus: Profile", "Scene loaded: Title", "Signed in as", "Scene loaded: Title", "Menu: MenuMain");
    }

    [Fact]
    public void HelpShowsThePromptsAndAnyButtonReturns()
    {
        // Two Downs from Play reach Tutorial, which opens Help; a Z at frame 200 goes back to
        // Title.
        var log = Run("Title", "5:Space 100:DownArrow 110:DownArrow 120:Space 200:Z", 240);

        InOrder(log, "focus: Tutorial", "Scene loaded: Help", "drew Text: FIRE", "drew Text: BOOST", "drew Text: PAUSE", "Scene loaded: Title");
    }

    [Fact]
    public void CreditsRollFasterWhileSpeedIsHeldAndBackReturns()
    {
        // At the normal speed the roll would not pass y 100 by frame 70.
        var log = Run("Credits", "0-60:Space 70:Escape", 140);

        InOrder(log, "Music: MusicLevelComplete", "Credits rolled to y 200", "Scene loaded: Title");
    }

    [Fact]
    public void DemoSellShowsTheMachinesLanguageAndContinues()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        // The UI culture is swapped for this one run and restored in finally, so later tests see
        // the original culture even when the assertion fails.
        CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
        try
        {
            InOrder(Run("DemoSell", "5:Space", 60), "DemoSell shows DemoSell-French", "Scene loaded: Title");
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void CurrentLevelLoaderLoadsThePlayersLevel()
    {
        // Two frames are enough for the loader to start Level03 from CurrentLevel 3.
        Assert.Contains(Run("CurrentLevel", "", 2, p => p.CurrentLevel = 3), l => l.Contains("Level03"));
    }

    [Fact]
    public void UnpluggingThePadShowsAPromptUntilItIsBack()
    {
        // Action1 opens the menu just as Space does. After the pad comes back, the Down at frame
        // 170 still moves focus.
        var log = Run("Title", "5:Action1 100:detach 150:attach 170:DownArrow", 200);

        InOrder(log, "Menu: MenuMain", "SystemPrompt: A wireless controller has been disconnected", "SystemPrompt cancelled", "focus: Options");
    }

    [Fact]
    public void LastLevelAndModeSurviveARestart()
    {
        // The first run picks 1B and survival; the relaunch keeps its settings folder, so both
        // show with no input at all.
        Run("Title", "5:Space 100:Space 130:RightArrow 140:DownArrow 150:RightArrow", 170);
        var log = Run("Title", "", 2, relaunch: true);

        InOrder(log, "drew Text: <1B>", "drew Text: <SURVIVAL>");
    }

    [Fact]
    public void SettingsMenuAppliesAndShowsItsChoices()
    {
        var log = Run("Title", "5:Space 100:DownArrow 110:Space 140:RightArrow 150:DownArrow 160:LeftArrow 170:DownArrow 180:LeftArrow "
            + "190:DownArrow 200:Space 240:Escape 270:DownArrow 280:Space", 360);

        InOrder(log, "Menu: MenuSettings", "drew Text: < VIBRANT >", "Music volume: 0.9", "drew Text: < 9 >", "drew Text: < 9 >",
            "Menu: MenuControls", "Menu: MenuSettings", "focus: Credits", "Scene loaded: Credits");
        // The chosen music volume of 0.9 reaches both the listener and the music player's source.
        Assert.Equal(0.9f, AudioListener.volume, 3);
        Assert.Equal(0.9f, AudioUtils.GetMusicPlayer().GetComponent<AudioSource>().volume, 3);
    }

    [Fact]
    public void MissionSelectCyclesRejectsALockedLevelAndStartsAValidOne()
    {
        float widest = 0f;
        // Records the widest camera zoom seen at the start of each frame, taking 0 when no main
        // camera exists, as between scenes.
        Action zoom = () => widest = Math.Max(widest, Camera.main == null ? 0f : Camera.main.orthographicSize);
        var log = Run("Title", "5:Space 100:Space 130:RightArrow 140:UpArrow 150:UpArrow 160:Space 170:DownArrow 180:DownArrow 190:LeftArrow "
            + "200:DownArrow 210:RightArrow 220:DownArrow 230:RightArrow 240:DownArrow 250:Space", 330, look: zoom);

        InOrder(log, "drew Text: <1B>", "drew Text: PLAY (disabled)", "Sound: OptionReject", "drew Text: <1A>", "drew Text: <SURVIVAL>",
            "drew Text: <HARD>", "Sound: PlayGame", "Rumble", "Music fades to 0", "Level01");
        // The camera zooms out past an orthographic size of 600 at some frame.
        Assert.True(widest > 600f);
        // The chosen skill level is stored as an int under the player's "0_" prefix.
        Assert.Equal((int)GameGlobals.SkillLevel.Hard, PlayerPrefs.GetInt("0_SkillLevel"));
    }

    [Fact]
    public void MixerPlayStartsAMixerGame()
    {
        var log = Run("Mixer", "5:Space 100:RightArrow 110:DownArrow 120:Space", 200);

        InOrder(log, "Menu: MenuMixer", "drew Text: <1B>", "Sound: PlayGame", "Level02");
        // A mixer game both turns the mixer on and sets the mode to Horde.
        Assert.True(Player.MixerOn);
        Assert.Equal(GameGlobals.GameMode.Horde, Player.GameMode);
    }

    [Fact]
    public void MedalScreenCyclesLevelsAndShowsEachMedal()
    {
        var log = Run("Title", "5:Space 100:Space 130:UpArrow 140:Space 180:RightArrow 190:LeftArrow "
            + "200:DownArrow 210:DownArrow 220:DownArrow 230:DownArrow 240:DownArrow", 260, SeedProgress);

        InOrder(log, "Menu: MenuMedalInfo", "Medals shown complete: 1 2 3 4 5", "drew Text: <1B>", "Medals shown complete: 1 3", "drew Text: <1A>", "COMPLETE THE LEVEL",
            "DESTROY 4 FORMATIONS", "DODGE 3 ENEMIES", "USE 3 SPEED BOOSTS", "WITHOUT DROPPING INTO RED HEALTH");
        // Finds the medal option's text child by its label and reads the colour of its sprite.
        Color Colour(string option, string text) => GameObject.Find(option).transform.Find("Text: " + text).GetComponentInChildren<SpriteRenderer>().color;
        // Level 1's fifth medal is unearned in the seeded "10100", so it shows white; its first
        // medal is earned and shows yellow.
        Assert.Equal(Color.white, Colour("OptionMedal5", "UNSCATHED"));
        Assert.Equal(Color.yellow, Colour("OptionMedal1", "COMPLETE"));
    }

    [Fact]
    public void CompletionPanelsShowTheSavedProgress()
    {
        // Both percentage panels come from SeedProgress alone, drawn within two frames with no
        // input.
        InOrder(Run("Title", "", 2, SeedProgress), "drew Text: M11%", "drew Text: 5%");
    }
}
