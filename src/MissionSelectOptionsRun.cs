/*
 * Handles the mission-select menu. Left, right and run presses on the level, game mode and skill
 * options change the player's settings, then redraw the matching text, the mission panel and the
 * play option. Each change is written to the player's settings first and then rendered from them,
 * so the displays read the updated values. Running the play option checks the settings, saves them
 * and plays a camera shake and zoom before fading to the chosen level's scene; the medals option
 * swaps to the medal info menu.
 */
using UnityEngine;
using HSGlobals;
using HyperSentinel;
using HyperSentinel.Controller;
using DG.Tweening;

public class MissionSelectOptionsRun : MonoBehaviour
{
    private SoundFxPlayer m_SoundPlayer;
    private MusicPlayer m_MusicPlayer;
    private TitleLoader m_titleLoader;
    private MenuSelector m_ParentMenu;
    private MissionPanel m_missionPanel;
    /// <summary>
    /// Set once a valid start begins and never cleared in this class, so further play presses are
    /// ignored while the animation runs and the scene loads.
    /// </summary>
    private bool _gameStarting = false;

    /// <summary>
    /// Number of zoom-out and zoom-in cycles in the start animation; all of them share
    /// PlayGameAnimationTime.
    /// </summary>
    public int PlayGameAnimationOscillations = 10;
    public float PlayGameAnimationTime = 0.5f;

    public void OptionLeft(GameGlobals.MenuOptionType optionType)
    {
        switch (optionType)
        {
            case GameGlobals.MenuOptionType.LevelSelect:
                PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).DecrementLevel();
                RenderLevelSelection();
                RenderMissionInfoDisplay();
                break;
                    
            case GameGlobals.MenuOptionType.GameMode:
                // Steps to the previous mode in AvailableGameModes, starting from the current one;
                // RenderGameMode then stores it.
                RenderGameMode(GameGlobals.AvailableGameModes.MoveLeft(PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).GameMode));
                break;

            case GameGlobals.MenuOptionType.Skill:
                // Left moves the skill down: Normal wraps to Retrogamer, or to
                // QALevelPlusInvincible when QA mode is allowed. Hard goes to Normal, Retrogamer
                // to Hard, QALevels to Retrogamer and QALevelPlusInvincible to QALevels, the
                // reverse of OptionRight.
                switch (PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).SkillLevel) 
                {
                    case GameGlobals.SkillLevel.Normal:
                        if (GameGlobals.AllowQAMode)
                        {
                            RenderSkillLevel(GameGlobals.SkillLevel.QALevelPlusInvincible);
                        }
                        else
                        {
                            RenderSkillLevel(GameGlobals.SkillLevel.Retrogamer);
                        }
                        break;
                    case GameGlobals.SkillLevel.Hard:
                        RenderSkillLevel(GameGlobals.SkillLevel.Normal);
                        break;
                    case GameGlobals.SkillLevel.Retrogamer:
                        RenderSkillLevel(GameGlobals.SkillLevel.Hard);
                        break;
                    case GameGlobals.SkillLevel.QALevels:
                        RenderSkillLevel(GameGlobals.SkillLevel.Retrogamer);
                        break;
					case GameGlobals.SkillLevel.QALevelPlusInvincible:
						RenderSkillLevel (GameGlobals.SkillLevel.QALevels);
						break;
                }
                break;
        }

        // Level, mode and skill changes can change whether a game may start, so the play option is
        // redrawn after each one. This relies on m_ParentMenu, which is assigned in Start.
        if (optionType != GameGlobals.MenuOptionType.MissionPlay)
        {
            this.RenderPlayOption();
        }
    }
    public void OptionRight(GameGlobals.MenuOptionType optionType)
    {
        switch (optionType)
        {
            case GameGlobals.MenuOptionType.LevelSelect:
                PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).IncrementLevel();
                RenderLevelSelection();
                RenderMissionInfoDisplay();
                break;

            case GameGlobals.MenuOptionType.GameMode:
                RenderGameMode(GameGlobals.AvailableGameModes.MoveRight(PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).GameMode));
                break;

            case GameGlobals.MenuOptionType.Skill:
                // Right moves the skill up through Normal, Hard and Retrogamer, then QALevels and
                // QALevelPlusInvincible when QA mode is allowed, and wraps back to Normal. Without
                // QA mode, Retrogamer goes straight to Normal.
                switch (PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).SkillLevel)
                {
                    case GameGlobals.SkillLevel.Normal:
						RenderSkillLevel(GameGlobals.SkillLevel.Hard);
                        break;
                    case GameGlobals.SkillLevel.Hard:
						RenderSkillLevel(GameGlobals.SkillLevel.Retrogamer);
                        break;
                    case GameGlobals.SkillLevel.Retrogamer:
                        if (GameGlobals.AllowQAMode)
						{
							RenderSkillLevel(GameGlobals.SkillLevel.QALevels);
						}
						else
						{
							RenderSkillLevel(GameGlobals.SkillLevel.Normal);
						}
                        break;
                    case GameGlobals.SkillLevel.QALevels:
                        RenderSkillLevel(GameGlobals.SkillLevel.QALevelPlusInvincible);
                        break;
                    case GameGlobals.SkillLevel.QALevelPlusInvincible:
                        RenderSkillLevel(GameGlobals.SkillLevel.Normal);
                        break;
                }
                break;
        }

        if (optionType != GameGlobals.MenuOptionType.MissionPlay)
        {
            this.RenderPlayOption();
        }
    }
    public void OptionRun(GameGlobals.MenuOptionType optionType)
    {
        switch (optionType)
        {
            case GameGlobals.MenuOptionType.MissionPlay:
                StartGame();
                break;

            // Running the level, mode or skill option acts like a right press.
            case GameGlobals.MenuOptionType.LevelSelect:
                this.OptionRight(optionType);
                break;
                    
            case GameGlobals.MenuOptionType.GameMode:
                this.OptionRight(optionType);
                break;

            case GameGlobals.MenuOptionType.Skill:
                this.OptionRight(optionType);
                break;

            case GameGlobals.MenuOptionType.Medals:
                if (m_titleLoader != null)
                {
                    // The caption fades only when a title object was found in Awake; the menu swap
                    // happens either way.
                    m_titleLoader.FadeToCaption(" " + HyperSentinel.Localization.LocalizationManager.Instance.Value("medals") + " ");
                }
                m_ParentMenu.SwapMenuTo("MenuMedalInfo", true);
                break;
        }
    }

    public void RenderLevelSelection()
    {
        // Uses the first LevelSetting under this object; nothing is drawn if there is none.
        LevelSetting levelSetting = this.gameObject.GetComponentInChildren<LevelSetting>();
        if (levelSetting != null)
        {
            levelSetting.RenderSetting();
        }
    }

    public void RenderMissionInfoDisplay()
    {
        if (m_missionPanel == null)
        {
            return;
        }
        m_missionPanel.BuildPanel();
    }

    void Awake()
    {
        m_SoundPlayer = AudioUtils.GetSoundFxPlayer();
        m_MusicPlayer = AudioUtils.GetMusicPlayer();
        m_missionPanel = this.gameObject.GetComponentInChildren<MissionPanel>();

        // GameObject.Find searches active objects by name and leaves m_titleLoader null when
        // nothing is found.
        GameObject titleGameObject = GameObject.Find(HSGlobals.GameGlobals.GameObjectTags.HyperSentinelTitle);
        if (titleGameObject != null)
        {
            m_titleLoader = titleGameObject.GetComponent<TitleLoader>();
        }

        // Runs in Awake, so the mode is reset before any Start method draws it.
        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).ResetToLastGameMode();
    }

    void Start()
    {
        // RenderPlayOption and the medals option both depend on this parent menu reference.
        m_ParentMenu = GetComponentInParent<MenuSelector>();

    }

    private void StartGame()
    {
        if (this._gameStarting)
        {
            return;
        }

        // An invalid selection plays a reject sound and leaves _gameStarting false, so the player
        // can change the settings and try again.
        if (!(PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).IsStartGameValid()))
        {
            m_SoundPlayer.Play("OptionReject");
            return;
        }

        _gameStarting = true;
        // Mixer mode is cleared before saving, so the saved settings describe a normal mission
        // game.
        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).MixerModeOn = false;
        PlayerSettingManager.Instance.Save(GameGlobals.PlayerNumber);

        m_SoundPlayer.Play("PlayGame");
        AnimatePlayGame();
    }

    private void AnimatePlayGame()
    {
        Camera activeCamera = CameraHelper.GetSceneCamera();
        float currentOrthoSize = activeCamera.orthographicSize;

        // The DOTween shakes last 1.5 s with strength 3 and vibrato 20, which is longer than the
        // zoom sequence takes with its default settings.
        activeCamera.DOShakePosition(1.5f, 3.0f, 20, 90.0f, true);
        activeCamera.DOShakeRotation(1.5f, 3.0f, 20, 90.0f, true);
        ControllerHelper.Base().VibrateStart(VibrateIntensity.Moderate);

        Sequence rumbleTween = DOTween.Sequence();
        // Each half-cycle lasts PlayGameAnimationTime / (oscillations * 2). With the defaults that
        // is 0.5 / 20 = 0.025 s, so one zoom to 1.2x and back to 0.9x takes 0.05 s and the 10
        // loops take 0.5 s.
        rumbleTween.Append(activeCamera.DOOrthoSize(currentOrthoSize * 1.2f, PlayGameAnimationTime / (float)(PlayGameAnimationOscillations * 2)));
        rumbleTween.Append(activeCamera.DOOrthoSize(currentOrthoSize * 0.9f, PlayGameAnimationTime / (float)(PlayGameAnimationOscillations * 2)));
        rumbleTween.SetLoops(PlayGameAnimationOscillations);

        rumbleTween.Play().OnComplete(() =>
        {
            // The original orthographic size is restored before the fade because the loops end at
            // 0.9x.
            activeCamera.orthographicSize = currentOrthoSize;
            LoadGameplayScene();
        });
    }

    private void LoadGameplayScene()
    {
        int level = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevel;
        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).StartNewGame(level);

        // The music fades out over the same time as the start animation.
        m_MusicPlayer.FadeToVolume(0.0f, PlayGameAnimationTime);

        // Adding "0" and keeping the last two characters gives a two-digit number: level 3 becomes
        // "03" and Level03, while level 12 becomes "012", then "12" and Level12. CurrentLevel is
        // read again after StartNewGame.
        string sceneLevel = "0" + PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevel;
        sceneLevel = sceneLevel.Substring(sceneLevel.Length - 2);

        string sceneName = string.Format("Level{0}", sceneLevel);

        SceneFader.Instance.FadeToScene(sceneName);
    }

    private void RenderGameMode(GameGlobals.GameMode gameMode)
    {
        // The mode is stored before the redraw so that GameModeSetting reads the new value.
        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).SetGameMode(gameMode);
        GameModeSetting gameModeSetting = this.gameObject.GetComponentInChildren<GameModeSetting>();
        if (gameModeSetting != null)
        {
            gameModeSetting.RenderSetting();
        }

        this.RenderMissionInfoDisplay();
    }

    private void RenderPlayOption()
    {
        GameObject playGameOption = m_ParentMenu.FindOption(GameGlobals.MenuOptionType.MissionPlay);
        OptionRender missionPlayOptionRender = playGameOption.GetComponent<OptionRender>();
        // The flag passed in is true when the current settings cannot start a game.
        missionPlayOptionRender.RenderOptionText(!PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).IsStartGameValid());
    }

    void RenderSkillLevel(GameGlobals.SkillLevel skillLevel)
    {
        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).SkillLevel = skillLevel;

        SkillSetting skillSetting = this.gameObject.GetComponentInChildren<SkillSetting>();
        if (skillSetting != null)
        {
            skillSetting.RenderSetting();
        }

        //Force return to level 1 when changing skill levels
        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevel = 1;
        this.RenderLevelSelection();
        this.RenderMissionInfoDisplay();
    }
}
