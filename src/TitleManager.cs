/*
 * Sets up the title screen: loads localizations and medal data, starts the theme music and, once
 * the first-launch prompt or a settings load is done, brings up the main menu and shows the stored
 * hi-score. Start either waits in the initial-engagement state or calls DelayedStart at once.
 * StartLoad loads the player's settings, and its callback runs DelayedStart before reloading the
 * Title scene. DelayedStart parks every MenuSelector to the left of the view and selects the main
 * menu after InitialMenuDelay. Score, label and rank are drawn as Charset sprites along the top of
 * the screen, SafeAreaPaddingY below the top edge.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using DG.Tweening;

using HyperSentinel;
using static HSGlobals.GameGlobals;
using HyperSentinel.Localization;

public class TitleManager : MonoBehaviour
{
  /// <summary>
  /// Extra distance past the left half-screen where menus wait before being selected.
  /// </summary>
  private const float Menu_OffSceen_X = -1000.0f;

  /// <summary>
  /// Digit count used both to draw and to measure the hi-score.
  /// </summary>
  private const int _scoreDigitSize = 7;

  public float SafeAreaPaddingY = 40.0f;

  public float InitialMenuDelay = 1.0f;

  private List<MenuSelector> _menus = new List<MenuSelector>();
  private MusicPlayer m_MusicPlayer;
  private Bounds m_ScreenBounds;
  private GameObject _rankText;
  private State _state;
  private Tween _initialMenuDelayTween;  // Make sure not left running when we change scene

  enum State
  {
    InitialEngagment,
    Load,
    Title
  }

  public void ResetUser()
  {
    _state = State.InitialEngagment;
  }

  /// <summary>
  /// Every menu whose type matches gets SelectToView, so several menus of one type are all
  /// selected.
  /// </summary>
  public void SelectMenu(MenuType newMenu)
  {
    if (_menus == null) return;

    foreach (MenuSelector menu in _menus)
    {
      if (menu.MenuType == newMenu)
        menu.SelectToView();
    }
  }

  void Awake()
  {
    SceneUtils.LoadLocalizations();
    HSGlobals.GameGlobals.baseMedalAwards.LoadBaseMedalData(HSGlobals.GameGlobals.medalManager);

    this.m_ScreenBounds = CameraHelper.SceneCameraBounds;
    this.m_MusicPlayer = AudioUtils.GetMusicPlayer();
  }

  void Start()
  {
    // Restores normal speed so timers and tweens here run whatever time scale an earlier scene
    // left.
    Time.timeScale = 1.0f;

    bool isFirstTime = InitialEngagementPrompt._firstLaunchOrRelaunch;
    if (isFirstTime)
    {
      _state = State.InitialEngagment;
    }
    else
    {
      DelayedStart();
    }

    // The theme starts in both branches, before any menu is selected.
    m_MusicPlayer.Play("MusicTheme", 1f);
  }

  void Update() { }

  // Callback from PlayerSettingManager.Load()
  private void LoadDone()
  {
    DelayedStart();

    // Kills the menu-select tween DelayedStart just queued, without completing it, so SelectMenu
    // does not fire before the Title scene reloads.
    if (_initialMenuDelayTween != null && _initialMenuDelayTween.IsActive())
      _initialMenuDelayTween.Kill(false);

    SceneManager.LoadScene("Scenes/Title");
  }

  public void StartLoad()
  {
    _state = State.Load;
    SceneUtils.RefreshGamertag(PlatformUserManager.GetActiveUser().GameDisplayName());
    PlayerSettingManager.Instance.Load(PlayerNumber, this.LoadDone);
  }

  public void DelayedStart()
  {
    // Move all menus off-screen to start
    var xPos = -(m_ScreenBounds.size.x * 0.5f) + Menu_OffSceen_X;
    // xPos is half the view width left of centre plus Menu_OffSceen_X, e.g. a 1920-wide view gives
    // -960 - 1000 = -1960; the list is then replaced by every MenuSelector in the scene.
    MenuSelector[] foundMenus = FindObjectsOfType<MenuSelector>();
    if(foundMenus != null)
      this._menus = new List<MenuSelector>(foundMenus);

    foreach(MenuSelector menu in _menus)
    {
      menu.transform.position = new Vector3(xPos, menu.YPosition);
    }

    this.DisplayScoreLabel();
    this.DisplayScore();

    // The true argument makes the delay ignore Time.timeScale; the tween is kept so LoadDone can
    // cancel it.
    _initialMenuDelayTween = DOVirtual.DelayedCall(InitialMenuDelay, () => {  SelectMenu(MenuType.Main); }, true);

    // Presence
    SocialPresence.SetRichPresenceInMenu();
    SceneUtils.RefreshGamertag(PlatformUserManager.GetActiveUser().GameDisplayName());
  }

  private void DisplayScoreLabel()
  {
    Rect rect;
    var hiScore = PlayerSettingManager.Instance.Player(PlayerNumber).HiScore;
    // This sprite only measures the seven-digit score's width and is destroyed at once.
    var scoreValue = Charset.Instance.GetIntAsSprite(hiScore, out rect, _scoreDigitSize, string.Empty, GameLayers.Default);
    var scoreWidth = rect.width;
    GameObject.Destroy(scoreValue);

    // Hi label
    var hiText = Charset.Instance.GetStringAsSprite(LocalizationManager.Instance.Value("hi"), out rect, SortingLayers.Foreground, GameLayers.Default);
    Charset.ColourCharSetSprite(hiText, ColourHelper.CyanColour);

    // The label is centred at minus half the score width, so it sits left of centre.
    var xLabel = -(scoreWidth * 0.5f);
    hiText.transform.localPosition = new Vector3(xLabel, (m_ScreenBounds.extents.y - SafeAreaPaddingY), 1f);
  }

  private void DisplayScore()
  {
    var hiScore = PlayerSettingManager.Instance.Player(PlayerNumber).HiScore;

    // Use this to know how much to move out hiscore to allow
    // for the hi label
    int hiLabelDigits = LocalizationManager.Instance.Value("hi").Length;
    Rect rect;

    // Measures a zero drawn with as many digits as the localized "hi" text has characters, used to
    // shift the score right by half that width.
    var hiLabelValue = Charset.Instance.GetIntAsSprite(0, out rect, hiLabelDigits, string.Empty, GameLayers.Default);
    var hiLabelWidth = rect.width;
    GameObject.Destroy(hiLabelValue);

    var scoreValue = Charset.Instance.GetIntAsSprite(hiScore, out rect, _scoreDigitSize, SortingLayers.Foreground, GameLayers.Default);
    Charset.ColourCharSetSprite(scoreValue, ColourHelper.WhiteColour);

    var xScorePosition = 0f;


    // Move out for hi label to fit
    xScorePosition += hiLabelWidth * 0.5f;
    // E.g. if that zero measures 48 units wide, the score is centred at x = 24.
    scoreValue.transform.localPosition = new Vector3(xScorePosition, (m_ScreenBounds.extents.y - SafeAreaPaddingY), 1f);
  }

  private void DisplayRankLabel()
  {
    Rect rect;
    var rankValue = Charset.Instance.GetStringAsSprite(LocalizationManager.Instance.Value("rank"), out rect, SortingLayers.Foreground, GameLayers.Default);
    Charset.ColourCharSetSprite(rankValue, ColourHelper.CyanColour);

    var xLabel = (m_ScreenBounds.extents.x * 0.2f);
    rankValue.transform.localPosition = new Vector3(xLabel, (m_ScreenBounds.extents.y - SafeAreaPaddingY), 1f);
  }

  private void DisplayRank(int currentRank)
  {
    if (_rankText != null)
      GameObject.Destroy(_rankText);

    Rect rect;
    var rankValue = Charset.Instance.GetStringAsSprite(LocalizationManager.Instance.Value("rank"), out rect, SortingLayers.Foreground, GameLayers.Default);
    var width = rect.width;
    GameObject.Destroy(rankValue);

    // Rank 0 shows "----"; any other rank is drawn with four digits.
    if (currentRank == 0)
      _rankText = Charset.Instance.GetStringAsSprite("----", out rect, SortingLayers.Foreground, GameLayers.Default);
    else
      _rankText = Charset.Instance.GetIntAsSprite(currentRank, out rect, 4, SortingLayers.Foreground, GameLayers.Default);

    Charset.ColourCharSetSprite(_rankText, ColourHelper.WhiteColour);

    // Starts where DisplayRankLabel centres its label, adds half the label width to reach its
    // right end, then half the value width so the value begins there.
    var xScorePosition = (m_ScreenBounds.extents.x * 0.2f) + (width * 0.5f);
    _rankText.transform.localPosition = new Vector3(xScorePosition + (rect.width * 0.5f), (m_ScreenBounds.extents.y - SafeAreaPaddingY), 1f);
  }
}
