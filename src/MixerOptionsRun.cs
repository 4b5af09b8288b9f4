/*
 * Drives the mixer menu. Left and right on the level option change the player's current level and
 * redraw it, running the play option starts a mixer game, and Start adds an info panel made from a
 * prefab. Starting saves the settings, plays a sound and runs a camera shake and orthographic
 * zoom, then begins a new mixer game and fades to that level's scene. A flag stops the start from
 * being triggered twice.
 */
using UnityEngine;
using HSGlobals;
using HyperSentinel;
using HyperSentinel.Controller;
using DG.Tweening;

public class MixerOptionsRun : MonoBehaviour
{
    public GameObject MixerInfoPanelPrefab;
    public GameObject InteractivePrefab;

    private SoundFxPlayer m_SoundPlayer;
    private MusicPlayer m_MusicPlayer;
    private MenuSelector m_ParentMenu;
    private MissionPanel m_missionPanel;
    private bool _gameStarting = false;
    private bool _waitingForReset = false;

    public int PlayGameAnimationOscillations = 10;
    public float PlayGameAnimationTime = 0.5f;

    public void OptionDefocus(GameGlobals.MenuOptionType optionType)
    {
    }

    public void OptionLeft(GameGlobals.MenuOptionType optionType)
    {
        switch (optionType)
        {
            // Only the level option responds to left and right; all other option types are
            // ignored.
            case GameGlobals.MenuOptionType.MixerLevel:
                PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).DecrementLevel();
                RenderLevelSelection();
                break;
        }
    }

    public void OptionRight(GameGlobals.MenuOptionType optionType)
    {
        switch (optionType)
        {
            case GameGlobals.MenuOptionType.MixerLevel:
                PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).IncrementLevel();
                RenderLevelSelection();
                break;
        }
    }
    public void OptionRun(GameGlobals.MenuOptionType optionType)
    {
        switch (optionType)
        {
            case GameGlobals.MenuOptionType.MixerPlay:
                StartGame();
                break;

            case GameGlobals.MenuOptionType.MixerLevel:
                this.OptionRight(optionType);
                break;

            case GameGlobals.MenuOptionType.MixerShortCode:
                ResetMixerCode();
                break;
        }
    }

    public void RenderLevelSelection()
    {
        LevelSetting levelSetting = this.gameObject.GetComponentInChildren<LevelSetting>();
        if (levelSetting != null)
        {
            levelSetting.RenderSetting();
        }
    }

    void Awake()
    {
        m_SoundPlayer = AudioUtils.GetSoundFxPlayer();
        m_MusicPlayer = AudioUtils.GetMusicPlayer();
    }

    void Start()
    {
        m_ParentMenu = GetComponentInParent<MenuSelector>();

        this.BuildMixerInfoPanel();
    }

    private void BuildMixerInfoPanel()
    {
        if (this.MixerInfoPanelPrefab == null)
        {
            return;
        }

        GameObject mixerInfoPanel = GameObject.Instantiate(MixerInfoPanelPrefab);
        mixerInfoPanel.transform.SetParent(this.transform);

        // SetParent keeps the world position by default, so localPosition is set afterwards to
        // place the panel at (100, 15, 1) relative to this object.
        mixerInfoPanel.transform.localPosition = new Vector3(100.0f, 15.0f, 1.0f);
    }

    private void StartGame()
    {
        // No check on the settings is made here; the first press sets the flag and later presses
        // return at once.
        if (this._gameStarting)
        {
            return;
        }

        _gameStarting = true;

        PlayerSettingManager.Instance.Save(GameGlobals.PlayerNumber);
        m_SoundPlayer.Play("PlayGame");

        AnimatePlayGame();
    }

    private void ResetMixerCode()
    {
    }

    private void AnimatePlayGame()
    {
        Camera activeCamera = CameraHelper.GetSceneCamera();
        float currentOrthoSize = activeCamera.orthographicSize;

        activeCamera.DOShakePosition(1.5f, 3.0f, 20, 90.0f, true);
        activeCamera.DOShakeRotation(1.5f, 3.0f, 20, 90.0f, true);
        // Same start sequence as the mission menu, but with strong vibration.
        ControllerHelper.Base().VibrateStart(VibrateIntensity.Strong);

        Sequence rumbleTween = DOTween.Sequence();
        // With the defaults each half-cycle lasts 0.5 / 20 = 0.025 s, and the ten loops of zooming
        // to 1.2x and 0.9x take 0.5 s in total. After that the size is restored and the scene
        // loads.
        rumbleTween.Append(activeCamera.DOOrthoSize(currentOrthoSize * 1.2f, PlayGameAnimationTime / (float)(PlayGameAnimationOscillations * 2)));
        rumbleTween.Append(activeCamera.DOOrthoSize(currentOrthoSize * 0.9f, PlayGameAnimationTime / (float)(PlayGameAnimationOscillations * 2)));
        rumbleTween.SetLoops(PlayGameAnimationOscillations);

        rumbleTween.Play().OnComplete(() =>
        {
            activeCamera.orthographicSize = currentOrthoSize;
            LoadGameplayScene();
        });
    }

    private void LoadGameplayScene()
    {
        int level = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevel;
        // StartNewMixerGame receives the level read just before the call; the scene name below
        // reads CurrentLevel again afterwards.
        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).StartNewMixerGame(level);

        m_MusicPlayer.FadeToVolume(0.0f, PlayGameAnimationTime);

        // Two-digit padding: level 7 gives "07" and scene Level07, while level 10 gives "010",
        // which is trimmed to "10".
        string sceneLevel = "0" + PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevel;
        sceneLevel = sceneLevel.Substring(sceneLevel.Length - 2);

        string sceneName = string.Format("Level{0}", sceneLevel);

        SceneFader.Instance.FadeToScene(sceneName);
    }
}
