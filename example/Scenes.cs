// The host's scene builders: each creates only the objects, tags and components that the scene's
// scripts look up, with blank placeholder art, and registers the prefabs they instantiate.
using System;
using System.Linq;
using HSGlobals;
using HyperSentinel.Localization;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Option = HSGlobals.GameGlobals.MenuOptionType;

public static partial class Scenes
{
    // The gamepad the host presses and unplugs (InControl's default device).
    public static InputDevice Pad { get; private set; }

    /// <summary>
    /// Host.Run calls this after EngineHost.Reset and before LoadScene, so each run rebuilds the
    /// scene table and clears the Mixer flag. A plain "Title" load therefore gets the normal menus
    /// even if an earlier run loaded "Mixer".
    /// </summary>
    public static void Register()
    {
        // The device is read again on each registration. ApplyInput's detach and attach commands
        // and Set's control presses all go through this one reference.
        Pad = InputManager.Devices[0];
        _mixerFirst = false;
        EngineHost.RegisterScene("Title", Title);
        // The flag is set before Title builds, so both of Title's Menu calls see it and swap their
        // MenuTypes: the main menu becomes Mixer and the mixer menu becomes Main.
        EngineHost.RegisterScene("Mixer", () => { _mixerFirst = true; Title(); });
        EngineHost.RegisterScene("Help", Help);
        EngineHost.RegisterScene("Credits", Credits);
        EngineHost.RegisterScene("DemoSell", DemoSell);
        EngineHost.RegisterScene("CurrentLevel", () => Add<CurrentLevelLoader>(Obj("Loader")));
        EngineHost.RegisterScene("LevelComplete", () => { Camera(); Add<LevelCompleteSceneLoader>(Obj("LevelCompleteSceneLoader")); });
        RegisterLevels();
    }

    // The LevelNN scenes (LevelScenes.cs).
    static partial void RegisterLevels();

    /// <summary>
    /// Builds a named object whose x and y are always local. For example, Obj("OptionPlay", menu,
    /// -200f, 0f) sits 200 units left of the menu root. With no parent, the offset is from the
    /// world origin.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            // Passing false keeps the child's local values, and the position is set after
            // parenting, so x and y never get converted from world space.
            go.transform.SetParent(parent.transform, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0f);
        // A null tag leaves the object's default tag alone. Objects that scripts look up by tag,
        // such as the camera or credit elements, pass one explicitly.
        if (tag != null)
        {
            go.tag = tag;
        }
        return go;
    }

    /// <summary>
    /// Init runs once the component is attached, so it can reach the object through
    /// component.gameObject. TitleLoader's init does this with Art(t.gameObject, 64f). The
    /// component is returned so callers can keep a reference, as Title does with TitleManager.
    /// </summary>
    public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        T component = go.AddComponent<T>();
        init?.Invoke(component);
        return component;
    }

    // A blank placeholder sprite of the given size.
    public static Sprite Blank(float size = 16f) =>
        Sprite.Create(new Texture2D((int)size, (int)size), new Rect(0f, 0f, size, size), new Vector2(0.5f, 0.5f), 1f);

    /// <summary>
    /// Blank makes a texture of the given size with a centred pivot and one pixel per unit. Art(go,
    /// 64f) therefore draws a 64 by 64 unit square centred on go.
    /// </summary>
    public static SpriteRenderer Art(GameObject go, float size = 16f) => Add<SpriteRenderer>(go, r => r.sprite = Blank(size));

    // Prefabs are registered, which keeps them out of the scene; their clones are active.
    public static GameObject Prefab(string name, Action<GameObject> build)
    {
        // Build runs before the object is registered, so the stored prefab is complete. Prefabs
        // built inside another build, like MissionElementMedal, are registered while the outer one
        // is still being built.
        var go = new GameObject(name);
        build(go);
        Resources.Register("Example/" + name, go);
        return go;
    }

    public static void Camera()
    {
        // An orthographic size of 540 is half the view height. The camera spans y -540 to 540,
        // which keeps the credits' back prompt at -480 on screen.
        Add<Camera>(Obj("Main Camera", tag: GameGlobals.GameObjectTags.MainCamera), c =>
        {
            c.orthographicSize = 540f;
        });
    }

    // The "Mixer" scene is the title with the mixer menu first: the main menu hides its Mixer option,
    // so this is the way the host reaches the mixer menu. It lasts over the title's reloads.
    static bool _mixerFirst;

    // Options are placed in a column; a null label leaves the option without an OptionRender.
    static GameObject Menu(string name, MenuType type, Type handler, params (string child, string label, Option type, Option prev, Option next, Option left, Option right)[] options)
    {
        var menu = Obj(name);
        Add<MenuSelector>(menu, m => m.MenuType = type);
        menu.AddComponent(handler);
        // Each option goes 20 units below the last. The first is at (-200, 0), the second at
        // (-200, -20), and so on.
        float optionY = 0f;
        foreach (var o in options)
        {
            var option = Obj(o.child, menu, -200f, optionY);
            optionY -= 20f;
            Add<OptionAction>(option, a =>
            {
                // The two Alt links are set to the option's own type, so only Previous, Next, Left
                // and Right come from the tuple.
                a.OptionType = a.AltPreviousOption = a.AltNextOption = o.type;
                a.PreviousOption = o.prev;
                a.NextOption = o.next;
                a.LeftOption = o.left;
                a.RightOption = o.right;
            });
            // The medal options pass a null label, so they get no OptionRender.
            if (o.label != null)
            {
                Add<OptionRender>(option, r => r.Text = o.label);
            }
        }
        return menu;
    }

    // An option linked up and down in a column; left and right go to the handler.
    static (string, string, Option, Option, Option, Option, Option) Row(string child, string label, Option type, Option prev, Option next) =>
        (child, label, type, prev, next, type, type);

    static void Title()
    {
        Camera();
        // Localizations are loaded before the prompt text below asks LocalizationManager for
        // "pressanybutton".
        SceneUtils.LoadLocalizations();
        var manager = Obj("TitleManager");
        var title = Add<TitleManager>(manager);
        Add<ControllerManager>(manager);
        var prompt = Obj("InitialEngagementPrompt", manager);
        Add<InitialEngagementPrompt>(prompt, p => p._TitleManager = title);
        // The host prints text as the scene is built, before the prompt's Start could hide it.
        if (InitialEngagementPrompt._firstLaunchOrRelaunch)
        {
            Charset.Instance.GetStringAsSprite(LocalizationManager.Instance.Value("pressanybutton"), out Rect _, GameGlobals.SortingLayers.Foreground, GameGlobals.GameLayers.HUD)
                .transform.SetParent(prompt.transform, false);
        }
        // The logo object is named with the title tag's string and placed 300 units up. Its art is
        // added from TitleLoader's init.
        Add<TitleLoader>(Obj(GameGlobals.GameObjectTags.HyperSentinelTitle, null, 0f, 300f), t => Art(t.gameObject, 64f));

        // The main menu's handler lays out and links its ring itself; Profile and Kickstarter sit
        // on Play's row, to its right.
        var main = Menu("MenuMain", _mixerFirst ? MenuType.Mixer : MenuType.Main, typeof(MainOptionsRun),
            ("OptionPlay", "play", Option.Play, Option.Play, Option.Play, Option.Play, Option.Profile),
            ("OptionMixer", "mixer", Option.Mixer, Option.Mixer, Option.Mixer, Option.Mixer, Option.Mixer),
            ("OptionLeaderboards", "leaderboards", Option.Leaderboards, Option.Leaderboards, Option.Leaderboards, Option.Leaderboards, Option.Leaderboards),
            ("OptionSettings", "options", Option.Options, Option.Options, Option.Options, Option.Options, Option.Options),
            ("OptionHelp", "help", Option.Tutorial, Option.Tutorial, Option.Tutorial, Option.Tutorial, Option.Tutorial),
            ("OptionDLC", "store", Option.DLC, Option.DLC, Option.DLC, Option.DLC, Option.DLC),
            ("OptionQuit", "quit", Option.Quit, Option.Quit, Option.Quit, Option.Quit, Option.Quit),
            ("OptionProfile", "profile", Option.Profile, Option.Profile, Option.Profile, Option.Play, Option.Kickstarter),
            ("OptionKickstarter", "kickstarter", Option.Kickstarter, Option.Kickstarter, Option.Kickstarter, Option.Profile, Option.Kickstarter));
        // Menu stacked the nine options down to Quit at -120 and Kickstarter at -160. These
        // overrides move Quit to -80 and set Profile and Kickstarter at x 0 and 200. That matches
        // the Left and Right links Play→Profile→Kickstarter.
        main.transform.Find("OptionQuit").localPosition = new Vector3(-200f, -80f);
        main.transform.Find("OptionProfile").localPosition = new Vector3(0f, 0f);
        main.transform.Find("OptionKickstarter").localPosition = new Vector3(200f, 0f);

        // The Row links form a cycle: Level→Mode→Skill→Play→Medals, then back to Level. Each
        // option's Previous link runs the reverse way.
        var missions = Menu("MenuMissionSelect", MenuType.MissionSelect, typeof(MissionSelectOptionsRun),
            Row("OptionLevel", "level", Option.LevelSelect, Option.Medals, Option.GameMode),
            Row("OptionGameMode", "mode", Option.GameMode, Option.LevelSelect, Option.Skill),
            Row("OptionSkill", "skill", Option.Skill, Option.GameMode, Option.MissionPlay),
            Row("OptionMissionPlay", "play", Option.MissionPlay, Option.Skill, Option.Medals),
            Row("OptionMedals", "medals", Option.Medals, Option.MissionPlay, Option.LevelSelect));
        // The setting scripts are attached by child name, so these names must match the Row tuples
        // above.
        Add<LevelSetting>(missions.transform.Find("OptionLevel").gameObject);
        Add<GameModeSetting>(missions.transform.Find("OptionGameMode").gameObject);
        Add<SkillSetting>(missions.transform.Find("OptionSkill").gameObject);
        var panel = Obj("MissionPanel", missions, 200f, 0f);
        // MissionRowPrefab runs inside this init, so each Title build registers the row prefab
        // again.
        Add<MissionPanel>(panel, p => { p.MissionPanelElementPrefab = MissionRowPrefab(); p.RowSpacing = 20f; });
        Add<MedalCompletionPanel>(Obj("MedalCompletion", panel, 0f, -250f));
        Add<TotalCompletionPanel>(Obj("TotalCompletion", panel, 0f, -270f));

        // With one option on each side, Level and Play link to each other both up and down.
        var mixer = Menu("MenuMixer", _mixerFirst ? MenuType.Main : MenuType.Mixer, typeof(MixerOptionsRun),
            Row("OptionMixerLevel", "level", Option.MixerLevel, Option.MixerPlay, Option.MixerPlay),
            Row("OptionMixerPlay", "play", Option.MixerPlay, Option.MixerLevel, Option.MixerLevel));
        Add<LevelSetting>(mixer.transform.Find("OptionMixerLevel").gameObject);

        var settings = Menu("MenuSettings", MenuType.Settings, typeof(SettingsOptionsRun),
            Row("OptionGraphics", "graphics", Option.Graphics, Option.Credits, Option.Music),
            Row("OptionMusic", "music", Option.Music, Option.Graphics, Option.Sound),
            Row("OptionSound", "sound", Option.Sound, Option.Music, Option.Controls),
            Row("OptionControls", "controls", Option.Controls, Option.Sound, Option.Credits),
            Row("OptionCredits", "credits", Option.Credits, Option.Controls, Option.Graphics));
        Add<GraphicsSetting>(settings.transform.Find("OptionGraphics").gameObject);
        Add<MusicSetting>(settings.transform.Find("OptionMusic").gameObject);
        Add<SoundSetting>(settings.transform.Find("OptionSound").gameObject);

        // The returned object is not kept; the controls page stands as its own root.
        ControlsMenu();

        var medals = Menu("MenuMedalInfo", MenuType.MedalInfo, typeof(MedalInfoOptionsRun),
            Row("OptionMedalLevel", "level", Option.MedalInfoLevelSelect, Option.MedalInfoMedalSelect5, Option.MedalInfoMedalSelect1),
            Row("OptionMedal1", null, Option.MedalInfoMedalSelect1, Option.MedalInfoLevelSelect, Option.MedalInfoMedalSelect2),
            Row("OptionMedal2", null, Option.MedalInfoMedalSelect2, Option.MedalInfoMedalSelect1, Option.MedalInfoMedalSelect3),
            Row("OptionMedal3", null, Option.MedalInfoMedalSelect3, Option.MedalInfoMedalSelect2, Option.MedalInfoMedalSelect4),
            Row("OptionMedal4", null, Option.MedalInfoMedalSelect4, Option.MedalInfoMedalSelect3, Option.MedalInfoMedalSelect5),
            Row("OptionMedal5", null, Option.MedalInfoMedalSelect5, Option.MedalInfoMedalSelect4, Option.MedalInfoLevelSelect));
        Add<MedalLevelSetting>(medals.transform.Find("OptionMedalLevel").gameObject);
        // Both arrays have six slots so the index equals the medal number, 1 to 5. Slot 0 stays
        // unused.
        var icons = new SpriteRenderer[6];
        var complete = new Sprite[6];
        for (int i = 1; i <= 5; i++)
        {
            var option = medals.transform.Find("OptionMedal" + i).gameObject;
            // The value is copied so the lambda captures this iteration's number and not the
            // shared loop variable.
            int medal = i;
            // The sprite is kept so Watch can compare by reference. A medal counts as shown
            // complete only when its icon holds this exact object.
            complete[i] = Blank();
            Add<MedalTypeSetting>(option, m => { m.MedalNumber = medal; m.MedalComplete = complete[medal]; m.MedalIncomplete = Blank(); });
            icons[i] = Art(Obj("MenuOption", option));
        }
        // With medals 1 and 3 complete, this logs "Medals shown complete: 1 3". A new line appears
        // only when that set changes.
        Add<Watch>(medals, w => w.Show = () => "Medals shown complete:" + string.Concat(Enumerable.Range(1, 5).Select(m => icons[m].sprite == complete[m] ? " " + m : "")));
        var info = Obj("MedalInfoPanel", medals, 200f, 0f);
        Art(Obj("Background", info), 128f);
        // Art returns the renderer, so .gameObject leads back to the new child before
        // MissionElementMedal is added.
        Art(Obj("MissionElementMedal", info, 0f, 70f)).gameObject.AddComponent<MissionElementMedal>();
        Add<MedalTitle>(Obj("MedalTitle", info, 0f, 40f));
        Add<MedalDescription>(Obj("MedalDescription", info), d => d.LineLength = 24);
        Add<MedalInfoPanel>(info, p => p.ShowTitle = true);
    }

    // The controls page, opened from the settings menu (or the pause menu in a level).
    static GameObject ControlsMenu()
    {
        var controls = Obj("MenuControls");
        Add<MenuSelector>(controls, m => m.MenuType = MenuType.Controls);
        Add<ImagePrompt>(Obj("FirePrompt", controls, 0f, -40f), p => p.PromptText = "fire");
        return controls;
    }

    // One mission-list row: level name, medal stars and the three mode pips.
    static GameObject MissionRowPrefab() => Prefab("MissionPanelElement", row =>
    {
        Obj("Level", row, -60f, 0f);
        Obj("Medals", row, 0f, 0f);
        float x = 60f;
        foreach (string pip in new[] { "ArcadeMode", "SurgeMode", "BossMode" })
        {
            // The x += 12f is evaluated before the call, so the three pips land at 72, 84 and 96.
            Art(Obj(pip, row, x += 12f, 0f), 8f);
        }
        Add<MissionPanelElement>(row, e =>
        {
            e.MissionElementMedalPrefab = Prefab("MissionElementMedal", m => { Art(m, 8f); m.AddComponent<MissionElementMedal>(); });
            // All four state sprites are one shared Blank(8f) object.
            e.GameModeCompleteSprite = e.GameModeUnlockedSprite = e.GameModeLockedSprite = e.GameModeSelectedSprite = Blank(8f);
        });
    });

    // Help and Credits load the texts themselves, as the title would have, for runs that start there.
    static void Help()
    {
        Camera();
        SceneUtils.LoadLocalizations();
        var loader = Obj("ControlsSceneLoader");
        // The three prompts go under the loader at y 40, 0 and -40. ControlsSceneLoader is added
        // only after they exist.
        foreach (var (name, text, y) in new[] { ("FirePrompt", "fire", 40f), ("BoostPrompt", "boost", 0f), ("PausePrompt", "pause", -40f) })
        {
            Add<ImagePrompt>(Obj(name, loader, 0f, y), p => p.PromptText = text);
        }
        Add<ControlsSceneLoader>(loader);
    }

    static void Credits()
    {
        Camera();
        SceneUtils.LoadLocalizations();
        var roller = Obj("Roller");
        Add<RectTransform>(roller);
        float y = 0f;
        foreach (string credit in new[] { "CreditProgramming", "CreditArt", "CreditMusic", "CreditThanks" })
        {
            // The y -= 100f happens before use, so the four credits sit at -100, -200, -300 and
            // -400, all tagged as credit elements.
            var element = Obj(credit, roller, 0f, y -= 100f, GameGlobals.GameObjectTags.CreditsSizedElement);
            Add<RectTransform>(element);
        }
        var credits = Obj("Credits");
        Add<ImagePrompt>(Obj("BackPrompt", credits, 0f, -480f), p => p.PromptText = "back");
        Add<CreditSceneControls>(credits);
        Add<CreditSceneLoader>(credits);
        // The high scroll speed is four times the default: 240 against 60.
        Add<CreditRoller>(credits, r => { r.defaultScrollSpeed = 60f; r.highScrollSpeed = 240f; });
        // The cast truncates toward zero, so the logged value changes once per 100 units. A y of
        // 250 logs 200, and -150 logs -100.
        Add<Watch>(roller, w => w.Show = () => "Credits rolled to y " + (int)(roller.transform.localPosition.y / 100f) * 100);
    }

    static void DemoSell()
    {
        Camera();
        var demoSell = Add<DemoSellScreenControl>(Obj("DemoSell"), d =>
        {
            d._rawImage = Add<RawImage>(Obj("Image"));
            // Each language gets its own 960 by 540 texture, named so that Watch can report which
            // one the raw image shows.
            d._demoSellEnglish = new Texture2D(960, 540) { name = "DemoSell-English" };
            d._demoSellFrench = new Texture2D(960, 540) { name = "DemoSell-French" };
            d._demoSellGerman = new Texture2D(960, 540) { name = "DemoSell-German" };
            d._demoSellSpanish = new Texture2D(960, 540) { name = "DemoSell-Spanish" };
            d._demoSellItalian = new Texture2D(960, 540) { name = "DemoSell-Italian" };
            d._demoSellPortuguese = new Texture2D(960, 540) { name = "DemoSell-Portuguese" };
        });
        // When no texture is set, texture?.name is null and the line ends after "shows".
        Add<Watch>(demoSell.gameObject, w => w.Show = () => "DemoSell shows " + demoSell._rawImage.texture?.name);
    }
}

// Logs what a scene shows that is not text (a picture, a scroll position) whenever it changes.
public class Watch : MonoBehaviour
{
    /// <summary>
    /// Show must be set before the first LateUpdate. Every Watch here sets it in Add's init.
    /// </summary>
    public Func<string> Show;
    /// <summary>
    /// This starts null, and every Show here returns a non-null string, so the first LateUpdate
    /// always logs.
    /// </summary>
    private string _last;

    void LateUpdate()
    {
        string shown = Show();
        if (shown != _last)
        {
            // The assignment inside the call records the new value and prints it in one step.
            Debug.Log(_last = shown);
        }
    }
}
