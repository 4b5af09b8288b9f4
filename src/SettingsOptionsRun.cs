/*
 * Handles left, right and select input for a settings menu, stepping the player's graphics mode,
 * music volume and sound volume and applying each change at once. Each change is written to
 * PlayerSettingManager for PlayerNumber, followed by its audio side effect where it has one, and
 * then the matching child setting component is asked to redraw. Selecting a value option acts as a
 * right step; the other options open the controls menu, with a title fade or a local caption on
 * the pause menu, or fade to the credits scene. The parent MenuSelector found in Start performs
 * the menu swaps.
 */
using UnityEngine;

using HyperSentinel;
using static HSGlobals.GameGlobals;
using HyperSentinel.Localization;

public class SettingsOptionsRun : MonoBehaviour
{
  public float MenuCaptionScale = 2.5f;
  public Color MenuCaptionColour = ColourHelper.WhiteColour;

  private TitleLoader m_titleLoader;
  private MenuSelector m_ParentMenu;
  private GameObject _currentCaption;

  private void Awake()
  {
    // When no title object is found, m_titleLoader stays null and selecting Controls swaps menus
    // without the caption fade.
    GameObject titleObject = GameObject.Find(GameObjectTags.HyperSentinelTitle);
    if (titleObject != null)
    {
      m_titleLoader = titleObject.GetComponent<TitleLoader>();
    }
  }

  void Start()
  {
    // OptionRun relies on this being set before any option is selected.
    m_ParentMenu = GetComponentInParent<MenuSelector>();
  }

  public void OptionLeft(MenuOptionType optionType)
  {
    switch (optionType)
    {
      case MenuOptionType.Graphics:
        // Left steps backward through the ring Standard, Vibrant, CRT, Spectrum, C64, wrapping
        // from Standard to C64; CRT is skipped unless AllowCRTMode is set.
        switch (PlayerSettingManager.Instance.Player(PlayerNumber).GraphicsMode)
        {
          case GraphicsMode.Standard:
            RenderGraphicsMode(GraphicsMode.C64);
            break;
          case GraphicsMode.Vibrant:
            RenderGraphicsMode(GraphicsMode.Standard);
            break;
          case GraphicsMode.CRT:
            RenderGraphicsMode(GraphicsMode.Vibrant);
            break;
          case GraphicsMode.Spectrum:
            if (HSGlobals.GameGlobals.AllowCRTMode)
              RenderGraphicsMode(GraphicsMode.CRT);
            else
              RenderGraphicsMode(GraphicsMode.Vibrant);
            break;
          case GraphicsMode.C64:
            RenderGraphicsMode(GraphicsMode.Spectrum);
            break;
        }

        break;

      case MenuOptionType.Music:
        var music = PlayerSettingManager.Instance.Player(PlayerNumber).MusicVolume;
        // At zero the level becomes Off instead of stepping further down; otherwise it drops by
        // one.
        music = music == 0 ? VolumeLevel.Off : music - 1;
        RenderMusicVolume(music);
        break;

      case MenuOptionType.Sound:
        var sound = PlayerSettingManager.Instance.Player(PlayerNumber).SoundVolume;
        sound = sound == 0 ? VolumeLevel.Off : sound - 1;
        RenderSoundVolume(sound);
        break;
    }
  }

  public void OptionRight(MenuOptionType optionType)
  {
    switch (optionType)
    {
      case MenuOptionType.Graphics:
        // Right steps forward through the same ring, wrapping from C64 back to Standard; with CRT
        // disallowed, Vibrant goes straight to Spectrum.
        switch (PlayerSettingManager.Instance.Player(PlayerNumber).GraphicsMode)
        {
          case GraphicsMode.Standard:
            RenderGraphicsMode(GraphicsMode.Vibrant);
            break;
          case GraphicsMode.Vibrant:
            if (HSGlobals.GameGlobals.AllowCRTMode)
              RenderGraphicsMode(GraphicsMode.CRT);
            else
              RenderGraphicsMode(GraphicsMode.Spectrum);
            break;
          case GraphicsMode.CRT:
            RenderGraphicsMode(GraphicsMode.Spectrum);
            break;
          case GraphicsMode.Spectrum:
            RenderGraphicsMode(GraphicsMode.C64);
            break;
          case GraphicsMode.C64:
            RenderGraphicsMode(GraphicsMode.Standard);
            break;
        }

        break;

      case MenuOptionType.Music:
        var music = PlayerSettingManager.Instance.Player(PlayerNumber).MusicVolume;
        // Volume stops at High rather than wrapping round.
        music = music == VolumeLevel.High ? VolumeLevel.High : music + 1;
        RenderMusicVolume(music);
        break;

      case MenuOptionType.Sound:
        var sound = PlayerSettingManager.Instance.Player(PlayerNumber).SoundVolume;
        sound = sound == VolumeLevel.High ? VolumeLevel.High : sound + 1;
        RenderSoundVolume(sound);
        break;
    }
  }

  public void OptionRun(MenuOptionType optionType)
  {
    switch (optionType)
    {
      case MenuOptionType.Controls:
        // At the title the caption is faded in by TitleLoader, and the controls menu is swapped in
        // with the true flag, unlike the pause path.
        if (m_titleLoader != null)
        {
          string captionStr = " " + LocalizationManager.Instance.Value("controls") + " ";
          m_titleLoader.FadeToCaption(captionStr);
        }
        m_ParentMenu.SwapMenuTo("MenuControls", true);
        break;

      case MenuOptionType.PauseControls:
        // Pause Menu, no fade
        var menuControls = GameObject.Find("MenuControls");
        // If no MenuControls object is present nothing happens and the current menu stays.
        if (menuControls != null)
        {
          string captionStr = " " + LocalizationManager.Instance.Value("controls") + " ";
          DisplayCaption(captionStr, menuControls.transform, 90f, 54f);
          m_ParentMenu.SwapMenuTo(menuControls.name, false);
        }
        break;

      case MenuOptionType.Graphics:
        // Selecting a value option steps it like a right press, so repeated presses cycle graphics
        // modes and raise volumes up to High.
        OptionRight(optionType);
        break;

      case MenuOptionType.Music:
        OptionRight(optionType);
        break;

      case MenuOptionType.Sound:
        OptionRight(optionType);
        break;

      case MenuOptionType.Credits:
        SceneFader.Instance.FadeToScene("Credits", false);
        break;
    }
  }

  private void RenderGraphicsMode(GraphicsMode settingValue)
  {
    // Saves the mode, then redraws any GraphicsSetting child.
    PlayerSettingManager.Instance.Player(PlayerNumber).GraphicsMode = settingValue;
    var graphicsSetting = GetComponentInChildren<GraphicsSetting>();
    if (graphicsSetting != null)
      graphicsSetting.RenderSetting();
  }

  private void RenderMusicVolume(VolumeLevel settingValue)
  {
    PlayerSettingManager.Instance.Player(PlayerNumber).MusicVolume = settingValue;

    var player = AudioUtils.GetMusicPlayer();
    // Off stops the music; a playing track only has its volume updated; a stopped track at any
    // other level is restarted, e.g. when raising from Off.
    if (PlayerSettingManager.Instance.Player(PlayerNumber).MusicVolume == VolumeLevel.Off)
    {
      player.Stop();
    }
    else if (player.IsMusicPlaying)
    {
      player.PlayerChangedVolume();
    }
    else
    {
      SettingsOptionsRun.RestartMusic();
    }

    var music = GetComponentInChildren<MusicSetting>();
    if (music != null)
      music.RenderSetting();
  }

  private static void RestartMusic()
  {
    // An object tagged Game tells a running game from the title: the title replays MusicTheme,
    // while a game asks its GameplayManager for the level track, both passing 1.0.
    GameObject gameWorld = GameObject.FindGameObjectWithTag(GameObjectTags.Game);
    if (gameWorld == null)
    {
      // We are in title
      MusicPlayer player = AudioUtils.GetMusicPlayer();
      player.Play("MusicTheme", 1.0f);
    }
    else
    {
      // We are mid game
      GameplayManager gameMgr = gameWorld.GetComponent<GameplayManager>();
      gameMgr.PlayLevelMusic(1.0f);
    }
  }

  private void RenderSoundVolume(VolumeLevel settingsValue)
  {
    PlayerSettingManager.Instance.Player(PlayerNumber).SoundVolume = settingsValue;

    // Update Audio Listener
    if (PlayerSettingManager.Instance.Player(PlayerNumber).SoundVolume == VolumeLevel.Off)
    {
      // AudioListener.volume is Unity's global output level; if no sound-effects player is found,
      // the previous listener volume is left as it was.
      AudioListener.volume = 0.0f;
    }
    else
    {
      var sfxPlayer = AudioUtils.GetSoundFxPlayer();
      if (sfxPlayer != null)
        AudioListener.volume = sfxPlayer.VolumeLevelForPlayer;
    }

    // Update Setting display
    var sound = GetComponentInChildren<SoundSetting>();
    if (sound != null)
      sound.RenderSetting();
  }

  public void DisplayCaption(string caption, Transform parentMenu, float xPos, float yPos)
  {
    // Destroying the previous caption keeps at most one caption from this component alive.
    if (_currentCaption != null)
      GameObject.Destroy(_currentCaption);

    Rect rect;
    _currentCaption = Charset.Instance.GetStringAsSprite(caption, out rect, SortingLayers.HUDElement, GameLayers.HUD);
    _currentCaption.transform.parent = parentMenu;
    // Scale and the z of 1 are set in the parent menu's local space.
    _currentCaption.transform.localScale = new Vector3(MenuCaptionScale, MenuCaptionScale, MenuCaptionScale);
    _currentCaption.transform.localPosition = new Vector3(xPos, yPos, 1f);
    Charset.ColourCharSetSprite(_currentCaption, MenuCaptionColour);
  }
}
