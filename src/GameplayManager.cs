/*
 * Runs one level's play as a state machine, where assigning CurrentState fires that state's side
 * effects and Update polls energy, remaining ground targets and boss Armour to move the state on.
 * Awake caches scene components found by tag, and Start enters LevelIntro, whose DOTween sequence
 * ends by calling StartPlayerWarpIn, which sets WarpIn and then Targets after a short delay. Boss
 * entrance coroutines fill _bossObjects, which Update counts to reach BossDestroyed; that chains
 * through WarpOut and DestructSequence, and DestructSequenceComplete then loads the LevelComplete
 * scene. Energy at or below zero leads to GameOver from any other state, while pausing toggles
 * time scale, audio and mixer sidebars.
 */
using UnityEngine;
using HSGlobals;
using InControl;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using HyperSentinel;
using HyperSentinel.Mixer;
using HyperSentinel.Localization;
using HyperSentinel.Controller;

/// <summary>
/// Class encapuslates all rules of the game
/// </summary>
public class GameplayManager : MonoBehaviour
{
	/// <summary>
	/// States in the order a level normally passes through them. Surge mode stays in Targets
	/// because Update's target and boss checks are skipped there, and GameOver can be entered from
	/// any other state once energy runs out.
	/// </summary>
	public enum GameplayState
	{
		LevelIntro,
		WarpIn,
		Targets,
		BossIntro,
		BossBattle,
		BossDestroyed,
		WarpOut,
		DestructSequence,
		GameOver
	}

	/// <summary>
	/// Passed to SceneLight.SetNightLight in AnimateBossIntro; the surge value is passed the same
	/// way in StartSurgeMode.
	/// </summary>
	public float BossLightingFadeDuration = 3.5f; // seconds
	public float SurgeLightingFadeDuration = 10f; // seconds
	/// <summary>
	/// Minimum survival goal in seconds; SurvivalModeTimeGoal raises it when the stored best time
	/// is higher.
	/// </summary>
	public float SurvivalModeCompletionTimeGoal = 60f;
	/// <summary>
	/// Passed to GameCamera.ZoomToLocation when the game ends.
	/// </summary>
	public float GameOverZoomPercent;
	
	/// <summary>
	/// Filled in Awake from every object tagged MixerSidebar; shown and hidden only while
	/// IsMixerOn.
	/// </summary>
	private IList<MixerSidebar> _mixerSidebars = new List<MixerSidebar>();
	/// <summary>
	/// Cleared in ClearPlayerState at level start; its Score is pushed to the HUD by
	/// MixerHostScoreUpdate.
	/// </summary>
	private MixerHostStat _mixerHostStat = new MixerHostStat();

	/// <summary>
	/// Both are spawned at the Sentinel's position by AnimateSentinelExplosion, which returns early
	/// when the first is unset.
	/// </summary>
	public GameObject _SentinelExplosionPrefab;
	public GameObject _SentinelExplosion2Prefab;

	/// <summary>
	/// Each prefab is instantiated by the matching AnimateBossEntranceLevelN coroutine; level 5
	/// uses A once per saucer door plus a single B.
	/// </summary>
	public GameObject _Level1Boss;
	public GameObject _Level2Boss;
	public GameObject _Level3Boss;
	public GameObject _Level4Boss;
	public GameObject _Level5BossA;
	public GameObject _Level5BossB;
	public GameObject _Level6Boss;
	public GameObject _Level7Boss;
	public GameObject _Level8Boss;
	public GameObject _Level9Boss;
	public GameObject _Level10Boss;
	public GameObject _Level11Boss;
	public GameObject _Level12Boss;

	private Camera _camera;
	private GameCamera _gameCamera;
	private GameWorld _gameWorld;
	private MessageBannerHandler _messageBannerHandler;
	private SentinelWarp _playerWarp;
	private GameObject _destroyer;
	private SentinelRender _sentinelRender;
	private SentinelMotion _sentinelMotion;
	private SentinelCollider _sentinelCollider;
	private TargetHandler _targetHandler;
	private EnergyGauge _energyGauge;
	private CurtainRender _curtainRender;
	private SoundFxPlayer _soundFxPlayer;
	private MusicPlayer _musicPlayer;
	private ScoreHandler _scoreHandler;
	private SceneLight _sceneLight;
	private DestructSequence _destructSequence;
	/// <summary>
	/// Armour of every spawned boss, added through AddToBossList; BossBattle ends once every entry
	/// reports destroyed.
	/// </summary>
	private List<Armour> _bossObjects = new List<Armour>();
	/// <summary>
	/// Written through the CurrentState setter in most places, but StartPlayerWarpIn writes this
	/// field directly to store WarpIn without going through the setter.
	/// </summary>
	private GameplayState _currentState;
	private bool _isPaused;
	/// <summary>
	/// Time.time of the last unpause, or 0 if the game has not been unpaused yet;
	/// HasLastPauseTimeElapsed reads it.
	/// </summary>
	private float _LastPauseTime;

	public MixerHostStat MixerHostStat { get { return _mixerHostStat; } }

	/// <summary>
	/// True for the Horde game mode, which the intro banner labels as survival or mixer.
	/// </summary>
	public bool IsSurgeMode
	{
		get
		{
			return PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).GameMode == GameGlobals.GameMode.Horde;
		}
	}

	public bool IsBossRunMode
	{
		get
		{
			return PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).GameMode == GameGlobals.GameMode.BossRun;
		}
	}

	public bool IsArcadeMode
	{
		get
		{
			return PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).GameMode == GameGlobals.GameMode.Arcade;
		}
	}

	/// <summary>
	/// Needs both Horde mode and the MixerOn setting, so MixerOn alone in arcade or boss run yields
	/// false.
	/// </summary>
	public bool IsMixerOn
	{
		get
		{
			return PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).GameMode == GameGlobals.GameMode.Horde 
				&& PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).MixerOn;
		}
	}

	public GameplayState CurrentState
	{
		get
		{
			return _currentState;
		}
		// Every assignment runs the matching case, so reassigning the same state repeats its side
		// effects. WarpIn, Targets, BossBattle and GameOver have no case and only store the value.
		set
		{
			_currentState = value;

			switch (_currentState)
			{
				case GameplayState.LevelIntro:
					Debug.Log("Level Intro");
					AnimateLevelStart();
					// Reports level start to the event system and updates rich presence with the
					// current mode, skill level and level.
					HSGlobals.GameGlobals.gameEvent.SendLevelStartEvent(PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevel);
					SocialPresence.SetRichPresencePlaying(PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).GameMode,PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).SkillLevel,PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevel);
					break;
				case GameplayState.BossIntro:
					HSGlobals.GameGlobals.gameEvent.SendBossBattleEvent(GameEvent.Types.BossBattleEvent.Phase.Started);
					Debug.Log("Boss Intro");
					BossIntro();
					break;
				case GameplayState.BossDestroyed:
					Debug.Log("Boss Destroyed");
					HSGlobals.GameGlobals.gameEvent.SendBossBattleEvent(GameEvent.Types.BossBattleEvent.Phase.Ended);
					HSGlobals.GameGlobals.gameEvent.SendLevelCompleteEvent(PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevel,PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).GameMode);
					// Halves game speed for the boss kill. DOVirtual.DelayedCall ignores time
					// scale by default, so WarpOut starts after one real second; WarpOut itself
					// restores the time scale to 1 later.
					Time.timeScale = 0.5f;
					DOVirtual.DelayedCall(1f, () =>
						{
							CurrentState = GameplayState.WarpOut;
						});
					break;
				case GameplayState.WarpOut:
					Debug.Log("Warp Out");
					StartCoroutine(WarpOut());
					break;
				case GameplayState.DestructSequence:
					Debug.Log("Destruct Sequence");
					// The 1 second delay is in scaled time, which WarpOut has already set back to
					// 1.
					StartCoroutine(StartDestructSequence(1f));
					break;
			}
		}
	}

	public bool IsPaused
	{
		get
		{
			return _isPaused;
		}
	}
		
	/// <summary>
	/// Gives a half-second lockout after unpausing. Example: unpaused at Time.time 10.0, a pause
	/// request at 10.3 is ignored and one at 10.6 goes through.
	/// </summary>
	private bool HasLastPauseTimeElapsed
	{
		get
		{
			if (_LastPauseTime == 0)
				return true;

			if (Time.time - _LastPauseTime > 0.5f)
				return true;

			return false;
		}
	}

	public List<Armour> BossObjects { get { return _bossObjects; } }

	/// <summary>
	/// Tracking covers WarpIn through WarpOut, motion drops WarpOut, and player control also drops
	/// WarpIn, so each of the three state sets contains the next.
	/// </summary>
	public bool IsSentinelCameraTrackingAllowed
	{
		get
		{
			bool bAllow = false;
			switch (CurrentState)
			{
				case GameplayState.WarpIn:
				case GameplayState.Targets:
				case GameplayState.BossBattle:
				case GameplayState.BossDestroyed:
				case GameplayState.WarpOut:
					bAllow = true;
					break;
				default:
					bAllow = false;
					break;
			}
			return bAllow;
		}
	}

	public bool IsSentinelMotionAllowed
	{
		get
		{
			bool bAllow = false;
			switch (CurrentState)
			{
				case GameplayState.WarpIn:
				case GameplayState.Targets:
				case GameplayState.BossBattle:
				case GameplayState.BossDestroyed:
					bAllow = true;
					break;
				default:
					bAllow = false;
					break;
			}
			return bAllow;
		}
	}

	public bool IsUnderPlayerControl
	{
		get
		{
			bool bAllow = false;
			switch (CurrentState)
			{
				case GameplayState.Targets:
				case GameplayState.BossBattle:
				case GameplayState.BossDestroyed:
					bAllow = true;
					break;
				default:
					bAllow = false;
					break;
			}
			return bAllow;
		}
	}
		
	/// <summary>
	/// Public entry for pausing; the private helpers ignore repeated requests in the same
	/// direction.
	/// </summary>
	public void GamePause(bool pause)
	{
		if (pause)
		{
			DoPause();
		}
		else
		{
			DoUnPause();
		}
	}

	/// <summary>
	/// Does nothing when already paused or during the lockout. Otherwise it hides mixer sidebars
	/// and the curtain fabric, drops music to 0.2 volume with zero duration, mutes effects, freezes
	/// time, then starts the HUD PauseHandler.
	/// </summary>
	private void DoPause()
	{
		if (_isPaused)
			return;

		if (!HasLastPauseTimeElapsed)
			return;

		_isPaused = true;

		if (IsMixerOn)
		{
			foreach (MixerSidebar sidebar in _mixerSidebars)
			{
				sidebar.Hide();
			}
		}

		_curtainRender.HideFabric();
		_musicPlayer.FadeToVolume(0.2f, 0);
		_soundFxPlayer.enabled = false;
		GameHelper.SetTimeScale(0);

		// The HUD lookup happens on each pause rather than being cached; if no HUD-tagged object
		// exists the game still freezes but no pause menu runs.
		GameObject hudObject = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.HUD);
		if (hudObject != null)
		{
			PauseHandler hudPauseHandler = hudObject.GetComponent<PauseHandler>();
			hudPauseHandler.Run();
		}
	}

	/// <summary>
	/// Records the unpause time before clearing the flag so the next DoPause sees the lockout, then
	/// undoes DoPause's steps. Music fades back to full over 1.5 seconds instead of jumping.
	/// </summary>
	private void DoUnPause()
	{
		if (!_isPaused)
			return;
			
		_LastPauseTime = Time.time;
		_isPaused = false;

		// Refreshes the energy gauge's edge fader when play resumes.
		_energyGauge.UpdateEdgeFader();

		if (IsMixerOn)
		{
			foreach (MixerSidebar sidebar in _mixerSidebars)
			{
				sidebar.Show();
			}
		}

		GameHelper.SetTimeScale(1);
		_musicPlayer.FadeToVolume(1.0f, 1.5f);
		_soundFxPlayer.enabled = true;
	}

	/// <summary>
	/// Final step of the level, leading straight to the LevelComplete scene load.
	/// </summary>
	public void DestructSequenceComplete()
	{
		LoadLevelCompleteScene();
	}

	/// <summary>
	/// Looks up scene objects by tag and caches their components. Each lookup is null-checked, but
	/// later methods such as ClearPlayerState, GameOver and WarpOut use the cached fields directly,
	/// so the scene needs the HUD, camera, Sentinel and curtain objects.
	/// </summary>
	private void Awake()
	{
		_gameWorld = FindObjectOfType<GameWorld>();
		_musicPlayer = AudioUtils.GetMusicPlayer();
		_soundFxPlayer = AudioUtils.GetSoundFxPlayer();
		_scoreHandler = FindObjectOfType<ScoreHandler>();
	
		GameObject cameraObject = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.MainCamera);
		if (cameraObject != null)
		{
			_camera = cameraObject.GetComponent<Camera>();
			_gameCamera = cameraObject.GetComponent<GameCamera>();
		}

		GameObject hudObject = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.HUD);
		if (hudObject != null)
		{
			_messageBannerHandler = hudObject.GetComponent<MessageBannerHandler>();
			_energyGauge = hudObject.GetComponentInChildren<EnergyGauge>();
		}

		GameObject[] sideBarObjects = GameObject.FindGameObjectsWithTag(GameGlobals.GameObjectTags.MixerSidebar);
		if (sideBarObjects != null)
		{
			foreach (GameObject sidebarObject in sideBarObjects)
			{
				MixerSidebar sidebarComponent = sidebarObject.GetComponent<MixerSidebar>();
				_mixerSidebars.Add(sidebarComponent);
			}
		}
			
		GameObject curtainObject = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Curtains);
		if (curtainObject != null)
		{
			_curtainRender = curtainObject.GetComponentInChildren<CurtainRender>();
		}
			
		GameObject sentinelObject = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Sentinel);
		if (sentinelObject != null)
		{
			_playerWarp = sentinelObject.GetComponent<SentinelWarp>();
			_sentinelRender = sentinelObject.GetComponent<SentinelRender>();
			_sentinelMotion = sentinelObject.GetComponent<SentinelMotion>();
			_sentinelCollider = sentinelObject.GetComponent<SentinelCollider>();
		}

		_destroyer = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Destroyer);
		if (_destroyer != null)
		{
			_destructSequence = _destroyer.GetComponent<DestructSequence>();
		}

		GameObject sceneLightObject = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.SceneLight);
		if (sceneLightObject != null)
		{
			_sceneLight = sceneLightObject.GetComponent<SceneLight>();
		}

		_targetHandler = FindObjectOfType<TargetHandler>();

		// The mixer manager exists only in Horde mode with the mixer enabled, and it is created
		// before Start runs.
		if (IsMixerOn)
		{
			CreateMixerObjects();
		}
	}

	private void CreateMixerObjects()
	{
		// Loads the prefab by name from Resources under the mixer prefab path and instantiates it
		// once.
		GameObject mixerManagerPrefab = Resources.Load<GameObject>(GameGlobals.PrefabPaths.Mixer + "MixerManager");
		Instantiate(mixerManagerPrefab);
	}

	private void Start()
	{
		// Time scale is global, and this class sets it to 0.5, 0.35 or 0, so each level starts at
		// normal speed.
		Time.timeScale = 1.0f;

		// Goes through the setter, which starts the intro animation and sends the level start
		// event.
		CurrentState = GameplayState.LevelIntro;

		CheckAllowTouchControls();
		ClearPlayerState();
		ActivateArrowGuides();
		// Always starts the sector's gameplay track; boss music only comes in through
		// PlayLevelMusic during the boss intro.
		PlayGameplayMusic(1.0f);
	}

	private void CheckAllowTouchControls()
	{
		TouchManager touchManager = GetComponent<TouchManager>();
		if (touchManager != null)
		{
			// Touch controls are enabled only when the game runs from touch and the device reports
			// touch support.
			touchManager.enableControlsOnTouch = (GameGlobals.RunFromTouch && Input.touchSupported);
		}
	}

	private void ClearPlayerState()
	{
		// Energy restarts at 10 each level; Update ends the game when it reaches 0 or less.
		PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentEnergy = 10;
		_energyGauge.DrawEnergyGauge();

		_mixerHostStat.ClearStats();
	}

	private void ActivateArrowGuides()
	{
		// Guide arrows stay active only in arcade and other non-surge, non-boss-run modes.
		if (IsSurgeMode || IsBossRunMode)
		{
			GameObject[] guideArrows = GameObject.FindGameObjectsWithTag(GameGlobals.GameObjectTags.GuideArrow);
			foreach (GameObject guideArrow in guideArrows)
			{
				guideArrow.SetActive(false);
			}
		}
	}
		
	/// <summary>
	/// Boss run plays boss music throughout, and other modes use it only during BossIntro and
	/// BossBattle. AnimateBossIntro calls this with volume 0 and then fades up.
	/// </summary>
	public void PlayLevelMusic(float volume)
	{
		if (IsBossRunMode || _currentState == GameplayState.BossIntro || _currentState == GameplayState.BossBattle)
		{
			PlayBossMusic(volume);
		}
		else
		{
			PlayGameplayMusic(volume);
		}
	}
      
	private void PlayBossMusic(float volume)
	{
		// Level 12 has its own boss track; every other level shares the other one.
		if (PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevel == 12)
		{
			_musicPlayer.Play("MusicBoss02", volume);
		}
		else
		{
			_musicPlayer.Play("MusicBoss01", volume);
		}
	}

	private void PlayGameplayMusic(float volume)
	{
		string sMusicUnit = "MusicGameplay01";

		// Sector picks the track, and sectors outside 1 to 5 keep the default set above. Example:
		// sector 2 plays MusicGameplay05, not MusicGameplay02.
		switch (PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentSector)
		{
			case 1:
				sMusicUnit = "MusicGameplay01";
				break;
			case 2:
				sMusicUnit = "MusicGameplay05";
				break;
			case 3:
				sMusicUnit = "MusicGameplay03";
				break;
			case 4:
				sMusicUnit = "MusicGameplay04";
				break;
			case 5:
				sMusicUnit = "MusicGameplay02";
				break;
		}

		_musicPlayer.Play(sMusicUnit, volume);
	}

	private void Update()
	{
		// check survival time event
		if (CurrentState != GameplayState.GameOver)
		{
			// Sent every frame until the game ends; GameOver stops it.
			HSGlobals.GameGlobals.gameEvent.SendSurvivalTimeEvent(PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevel,PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).GameMode);
		}

		// Limits Update to one state change per frame. The energy check runs first, so a death and
		// a completion in the same frame always end in GameOver.
		bool bCompleted = false;

		if (!bCompleted)
		{
			if (CurrentState != GameplayState.GameOver && PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentEnergy <= 0)
			{
				GameOver();
				bCompleted = true;
			}
		}

		// Surge mode has no target or boss completion, so it only ends through GameOver.
		if (!IsSurgeMode)
		{
			if (!bCompleted && CurrentState == GameplayState.Targets)
			{
				// Clearing the last ground target moves to BossIntro; the setter then starts the
				// boss entrance.
				if (_targetHandler != null && _targetHandler.TargetsRemaining == 0)
				{
					CurrentState = GameplayState.BossIntro;
					bCompleted = true;
				}
			}

			if (!bCompleted && CurrentState == GameplayState.BossBattle)
			{
				// The count must be above zero, so an empty list during BossBattle never
				// completes. Example: level 6 registers two battle orbs, and the state changes
				// only when both report destroyed.
				int nBossCount = _bossObjects.Count;
				int nDestroyedCount = 0;

				foreach (Armour bossObject in _bossObjects)
				{
					if (bossObject.destroyed)
						nDestroyedCount++;
				}

				if (nBossCount > 0 && nDestroyedCount >= nBossCount)
				{
					// Keeps the Sentinel from being damaged during the slowed boss-kill moment and
					// the warp out that follows.
					_sentinelCollider.MakeInvincible(999f, false);
					CurrentState = GameplayState.BossDestroyed;
					bCompleted = true;
				}
			}
		}
	}
		
	/// <summary>
	/// Does nothing without a banner handler; every banner is placed at Y 10. The intro passes a
	/// duration of 0.
	/// </summary>
	public void AnimateMessageBanner(string messageText, float displayDuration, Color colour)
	{
		if (_messageBannerHandler == null)
			return;

		_messageBannerHandler.MessageColour = colour;
		_messageBannerHandler.BannerYPos = 10f;
		_messageBannerHandler.ShowBannerMessage(messageText, displayDuration);
	}

	/// <summary>
	/// Parks the camera at y 1000 while the title plays. The title sprite starts at scale 0 on the
	/// camera view's left edge, slides to the centre while fading to 0.75 alpha, holds, then slides
	/// one more view-width while fading out. Example: camera x 0 and view width 400 gives a start
	/// at -200, centre at 0 and exit at 200.
	/// </summary>
	private void AnimateLevelStart()
	{
		_camera.transform.position = new Vector3(_camera.transform.position.x, 1000f, -10f);
			
		string levelText;
		float levelScaleTo;
		Color colour;
		if (IsSurgeMode)
		{
			if (IsMixerOn)
			{
				levelText = LocalizationManager.Instance.Value("mixer");
			}
			else
			{
				levelText = LocalizationManager.Instance.Value("survival");
			}
			// levelScaleTo is the peak size of the pulse built at the end, bigger for the shorter
			// mode labels.
			levelScaleTo = 4.0f;
			colour = ColourHelper.RGBToUnity(0, 0, 150);
		}
		else if (IsBossRunMode)
		{
			levelText = LocalizationManager.Instance.Value("boss");
			levelScaleTo = 5.0f;
			colour = ColourHelper.RGBToUnity(175, 0, 0);
		}
		else
		{
			// Arcade and other modes show the mapped level name instead of a localized mode label.
			levelText = LevelMapper.CurrentLevelName;
			levelScaleTo = 7.75f;
			colour = ColourHelper.RGBToUnity(55, 55, 55);
		}

		Rect levelRect;
		GameObject levelSprite = Charset.Instance.GetStringAsSprite(
			levelText, 
			out levelRect, 
			GameGlobals.SortingLayers.Foreground,
			GameGlobals.GameLayers.Default);
		levelSprite.transform.localScale = new Vector3(0f, 0f, 0f);
		Bounds cameraBounds = _camera.OrthographicBounds();
		levelSprite.transform.position = 
			new Vector3(
				_camera.transform.position.x - cameraBounds.size.x * 0.5f,
				_camera.transform.position.y,
				1f);
		Charset.ColourCharSetSprite(levelSprite, colour);
		float levelCenterXPos = levelSprite.transform.position.x + cameraBounds.size.x * 0.5f;
		float levelExitXPos = levelSprite.transform.position.x + cameraBounds.size.x;

		// run level intro
		Sequence levelSequence = DOTween.Sequence();

		levelSequence.AppendCallback(delegate 
			{
				Charset.AnimateAlpha(levelSprite, 0.75f, 0.75f);
			});
		levelSequence.Append(levelSprite.transform.DOMoveX(levelCenterXPos, 0.75f));
		levelSequence.AppendInterval(0.5f);
		levelSequence.AppendCallback(delegate 
			{
				Charset.AnimateAlpha(levelSprite, 0f, 0.75f);
			});
		levelSequence.Append(levelSprite.transform.DOMoveX(levelExitXPos, 0.75f));

		// Arcade shows the ground-target instruction and waits 3 seconds before warping in. Arcade
		// matches none of the surge or boss-run branches that follow, so it adds nothing more.
		if (IsArcadeMode)
		{
			levelSequence.AppendCallback(delegate 
				{
					GameObject.Destroy(levelSprite);
					
					AnimateMessageBanner(LocalizationManager.Instance.Value("destroygroundtargets"), 0f, ColourHelper.GreenColour);
				});
			levelSequence.AppendInterval(3.0f);
			levelSequence.AppendCallback(StartPlayerWarpIn); 
		}
		// Mixer mode skips the banner and warps in after only 1 second.
		if (IsSurgeMode && IsMixerOn)
		{
			levelSequence.AppendInterval(1.0f);
			levelSequence.AppendCallback(StartPlayerWarpIn); 
		}
		else if (IsSurgeMode && !IsMixerOn)
		{
			string banner = LocalizationManager.Instance.Value("survivalgoal");

			// Formats the goal as mm:ss by prefixing a zero and keeping the last two characters.
			// Example: 75 seconds gives minutes 1 and seconds 15, shown as 01:15; 60 gives 01:00.
			int totalSeconds = (int)SurvivalModeTimeGoal();
			int minutes = (int)Mathf.Floor((float)totalSeconds / 60);
			int seconds = (int)Mathf.Floor((float)totalSeconds % 60);
			string minText = "0"+minutes.ToString();
			string secText = "0"+seconds.ToString();
			minText = minText.Substring(minText.Length - 2);
			secText = secText.Substring(secText.Length - 2);

			levelSequence.AppendCallback(delegate {
					GameObject.Destroy(levelSprite);
					AnimateMessageBanner(string.Format("{0} {1}:{2}", banner, minText, secText), 0f, ColourHelper.GreenColour);
				});
			levelSequence.AppendInterval(3.0f);
			levelSequence.AppendCallback(StartPlayerWarpIn);
		}
		else if (IsBossRunMode)
		{
			levelSequence.AppendCallback(delegate 
				{
					GameObject.Destroy(levelSprite); 
					AnimateMessageBanner(LocalizationManager.Instance.Value("beattheguardian"), 0f, ColourHelper.GreenColour);
				});
			levelSequence.AppendInterval(3.0f);
			levelSequence.AppendCallback(StartPlayerWarpIn);
		}

		// Inserted at time 0 so the size pulse runs alongside the slide. The 0.75 growth, 0.5 hold
		// and 0.75 shrink match the slide's 0.75, 0.5 and 0.75 second steps.
		Sequence levelFlashSequence = DOTween.Sequence();
		levelFlashSequence.Append(levelSprite.transform.DOScale(levelScaleTo, 0.75f));
		levelFlashSequence.AppendInterval(0.5f);
		levelFlashSequence.Append(levelSprite.transform.DOScale(1.0f, 0.75f));

		levelSequence.Insert(0.0f, levelFlashSequence);
	}

	/// <summary>
	/// Sets the goal one second past the stored best survival time when that beats the base goal.
	/// Example: base 60 and best 90 give 91, while a best of 45 gives 60.
	/// </summary>
	public float SurvivalModeTimeGoal()
	{
		PlayerSettings playerSettings = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);

		int survivalTime = playerSettings.GetBestSurvivalTime(playerSettings.GameMode, playerSettings.CurrentLevel, playerSettings.SkillLevel);
		if (survivalTime > SurvivalModeCompletionTimeGoal)
		{
			return (survivalTime + 1);
		}

		return SurvivalModeCompletionTimeGoal;
	}

	/// <summary>
	/// Pushes the mixer host score to the score display; it is a no-op outside mixer mode or
	/// without a ScoreHandler.
	/// </summary>
	public void MixerHostScoreUpdate()
	{
		if (IsMixerOn == false)
			return;
		
		if (_scoreHandler == null)
			return;

		_scoreHandler.MixerHostDisplayScore(_mixerHostStat.Score);
	}

	/// <summary>
	/// Stores WarpIn directly and centres the camera on the Sentinel before its warp-in animation.
	/// The delayed call passes false for ignoring time scale, so its 0.45 seconds run in game time.
	/// </summary>
	private void StartPlayerWarpIn()
	{
		_currentState = GameplayState.WarpIn;

		_gameCamera.MoveToXPosition(_sentinelMotion.transform.position.x);
		_playerWarp.AnimateWarpIn();

		DOVirtual.DelayedCall(0.45f, delegate
			{
				_gameCamera.Shake(0.75f, 2.0f, 15);
				// From Targets, surge mode clears the level and boss run clears the targets that
				// Update watches.
				CurrentState = GameplayState.Targets;

				if (IsSurgeMode)
				{
					StartSurgeMode();
				}
				else if (IsBossRunMode)
				{
					StartBossMode();
				}
			}, false);
	}

	/// <summary>
	/// Turns surge mode into an open arena: night lighting fades in over SurgeLightingFadeDuration,
	/// ground targets are cleared, and non-solid level objects are destroyed.
	/// </summary>
	private void StartSurgeMode()
	{
		if (_sceneLight != null)
		{
			_sceneLight.SetNightLight(SurgeLightingFadeDuration);
		}

		_targetHandler.ClearAllTargets();

		GameObject[] levelObjects = GameObject.FindGameObjectsWithTag(GameGlobals.GameObjectTags.LevelObject);
		foreach(GameObject levelObject in levelObjects)
		{
			// Objects with a SolidObject component are kept, so only scenery without it is
			// removed.
			if (levelObject.GetComponent<SolidObject>() == null) // non solids only
			{
				LevelObject levelObjectComponent = levelObject.GetComponent<LevelObject>();
				if (levelObjectComponent != null)
				{
					levelObjectComponent.DestroyNow();
				}
			}
		}

		if (IsMixerOn)
		{
			foreach (MixerSidebar sidebar in _mixerSidebars)
			{
				sidebar.Show();
			}
		}
	}

	/// <summary>
	/// Clears ground targets so boss run moves on through Update's target check, which reaches
	/// BossIntro once TargetsRemaining reads zero.
	/// </summary>
	private void StartBossMode()
	{
		_targetHandler.ClearAllTargets();
	}

	/// <summary>
	/// Boss run goes straight to the entrance. Other modes stop the music and play the cut first.
	/// </summary>
	private void BossIntro()
	{
		if (IsBossRunMode)
		{
			AnimateBossIntro();
		}
		else
		{
			_musicPlayer.Stop();
			StartCoroutine(AnimateCutToBoss());
		}
	}

	/// <summary>
	/// The waits are in scaled time and add up to 3.75 seconds before AnimateBossIntro. That call
	/// comes 2.5 seconds after the zoom to 110 starts, and the camera then eases back to 100 over 5
	/// seconds.
	/// </summary>
	private IEnumerator AnimateCutToBoss()
	{
		// for dramatic effect, cut to empty level and completion fanfare
		_soundFxPlayer.Play("Celebrate2");

		yield return new WaitForSeconds(0.25f);

		if (_scoreHandler != null)
		{
			// Awards 500 points for clearing the ground targets.
			_scoreHandler.UpdateScore(500, false);
		}

		yield return new WaitForSeconds(0.5f);

		_curtainRender.AnimateRandomColour(20);
		_sentinelRender.RemovePowerdroidAttachments();

		yield return new WaitForSeconds(0.25f);

		_soundFxPlayer.Play("SpeechGuardianDetected");
		
		yield return new WaitForSeconds(0.25f);

		_gameCamera.Zoom(0.0f, 110.0f, 2.0f);
		
		AnimateMessageBanner(LocalizationManager.Instance.Value("guardiandetected"), 
			0.35f, ColourHelper.GreenColour);
		yield return new WaitForSeconds(2.5f);
	
		AnimateBossIntro();
		yield return new WaitForSeconds(0.5f);

		_gameCamera.Zoom(0.0f, 100.0f, 5.0f);
	}

	/// <summary>
	/// Sets night lighting, starts boss music at volume 0 and fades it to full over 0.25 seconds,
	/// then runs the current level's entrance coroutine with zero delay. Levels outside 1 to 12
	/// start no entrance.
	/// </summary>
	private void AnimateBossIntro()
	{
		if (_sceneLight != null)
		{
			_sceneLight.SetNightLight(BossLightingFadeDuration);
		}
		
		PlayLevelMusic(0);
		_musicPlayer.FadeToVolume(1.0f, 0.25f);

		switch (PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevel)
		{
			case 1:
			{
				// Level 1 finds its door by object name; without that object no boss is spawned.
				GameObject bossDoor = GameObject.Find("BossDoorLarge");
				if (bossDoor != null)
				{
					StartCoroutine(AnimateBossEntranceLevel1(0f, bossDoor));
				}
			}
			break;
			case 2:
			{
				// One boss is spawned per SaucerDoors found in the scene.
				SaucerDoors[] bossDoors = FindObjectsOfType<SaucerDoors>();
				if (bossDoors != null)
				{
					StartCoroutine(AnimateBossEntranceLevel2(0f, bossDoors));
				}
			}
			break;
			case 3:
			{
				StartCoroutine(AnimateBossEntranceLevel3(0f));
			}
			break;
			case 4:
			{
				BossDoorLarge[] bossDoors = FindObjectsOfType<BossDoorLarge>();
				if (bossDoors != null)
				{
					StartCoroutine(AnimateBossEntranceLevel4(0f, bossDoors));
				}
			}
			break;
			case 5:
			{
				SaucerDoors[] bossDoors = FindObjectsOfType<SaucerDoors>();
				if (bossDoors != null)
				{
					StartCoroutine(AnimateBossEntranceLevel5(0f, bossDoors));
				}
			}
			break;
			case 6:
			{
				StartCoroutine(AnimateBossEntranceLevel6(0f));
			}
			break;
			case 7:
			{
				StartCoroutine(AnimateBossEntranceLevel7(0f));
			}
			break;
			case 8:
			{
				StartCoroutine(AnimateBossEntranceLevel8(0f));
			}
			break;
			case 9:
			{
				StartCoroutine(AnimateBossEntranceLevel9(0f));
			}
			break;
			case 10:
			{
				StartCoroutine(AnimateBossEntranceLevel10(0f));
			}
			break;
			case 11:
			{
				StartCoroutine(AnimateBossEntranceLevel11(0f));
			}
			break;
			case 12:
			{
				StartCoroutine(AnimateBossEntranceLevel12(0f));
			}
			break;
		}
	}
		
	// Each boss entrance's camera fly-by ends here: the battle starts, unless the boss already fell
	// during the fly-by.
	private void BossFlyByEnded()
	{
		if (CurrentState == GameplayState.BossIntro) CurrentState = GameplayState.BossBattle;
	}

	/// <summary>
	/// This is the shared boss-entrance pattern. Each boss spawns hidden, is registered through
	/// AddToBossList, then ground targets are built per boss, and a camera fly-by ends in
	/// BossBattle. In boss run the state switches at once and the coroutine waits one frame before
	/// building targets. The fly-by's end moves to BossBattle only from BossIntro, so a boss
	/// destroyed during the fly-by is not destroyed again.
	/// </summary>
	private IEnumerator AnimateBossEntranceLevel1(float delay, GameObject bossDoor)
	{
		yield return new WaitForSeconds(delay);

		// Opens the door, then spawns the boss hidden at alpha 0 at the door, so the fade-in at
		// the end can reveal it.
		bossDoor.GetComponent<BossDoorLarge>().Animate();

		GameObject bossObject = Instantiate(_Level1Boss);
		SpriteRenderer bossRenderer = bossObject.GetComponent<SpriteRenderer>();
		bossRenderer.enabled = false;
		SpriteHelper.SetAlpha(bossRenderer, 0.0f, true);
		bossObject.transform.position = bossDoor.transform.position;
		bossObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		AddToBossList(bossObject);

		if (IsBossRunMode)
		{
			CurrentState = GameplayState.BossBattle;
			yield return null; 
		}

		// The target count equals the number of registered Armour components; for level 1 that is
		// 1.
		_targetHandler.BuildBossTargets(_bossObjects.Count);

		float zPos = _gameCamera.transform.position.z;
		// The camera route visits the door's x and then returns to the Sentinel's x at ground
		// level, keeping its current depth.
		List<Vector3> locations = new List<Vector3>() {
				new Vector3(bossDoor.transform.position.x, 0f, zPos),
				new Vector3(_sentinelRender.transform.position.x, 0f, zPos)
		};
		_gameCamera.MoveThroughLocationSet(locations, 0.5f, 1f, 2f, BossFlyByEnded);

		// The boss stays hidden for 1.5 seconds and then fades in over another 1.5.
		StartCoroutine(AnimateBossTransformFadeIn(bossRenderer, 1.5f));
	}

	private IEnumerator AnimateBossEntranceLevel2(float delay, SaucerDoors[] bossDoors)
	{
		yield return new WaitForSeconds(delay);

		foreach (SaucerDoors bossDoor in bossDoors)
		{
			bossDoor.Open();
			GameObject bossObject = Instantiate(_Level2Boss);
			SpriteRenderer bossRenderer = bossObject.GetComponent<SpriteRenderer>();
			bossRenderer.enabled = false;
			SpriteHelper.SetAlpha(bossRenderer, 0.0f, true);
			bossObject.transform.position = bossDoor.transform.position;
			bossObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			AddToBossList(bossObject);
		}
		
		if (IsBossRunMode)
		{
			CurrentState = GameplayState.BossBattle;
			yield return null; 
		}

		// One target per boss spawned in the loop above. Example: three saucer doors give three
		// bosses and three targets.
		_targetHandler.BuildBossTargets(_bossObjects.Count);

		float zPos = _gameCamera.transform.position.z;
		List<Vector3> locations = new List<Vector3>() {
				new Vector3(0f, 0f, zPos),
				new Vector3(_sentinelRender.transform.position.x, 0f, zPos)
			};
		_gameCamera.MoveThroughLocationSet(locations, 0.5f, 1f, 2f, BossFlyByEnded);

		// GetComponentInParent starts at the Armour's own object and walks up, so it finds the
		// boss root's renderer even when the Armour sits on a child.
		foreach (Armour bossObject in _bossObjects)
		{
			SpriteRenderer bossRenderer = bossObject.GetComponentInParent<SpriteRenderer>();
			StartCoroutine(AnimateBossTransformFadeIn(bossRenderer, 1.5f));
		}
	}

	private IEnumerator AnimateBossEntranceLevel3(float delay)
	{
		yield return new WaitForSeconds(delay);

		GameObject trianoid = Instantiate(_Level3Boss);
		// Spawns below the world at 1.5 times maxBounds.y, and the controller moves it into view.
		// Example: maxBounds.y 200 puts it at y -300.
		trianoid.transform.position = new Vector3(0f, -(_gameWorld.maxBounds.y * 1.5f), 1.0f);
		TrianoidControl controller = trianoid.GetComponent<TrianoidControl>();
		controller.MoveIntoView();
		AddToBossList(trianoid);

		if (IsBossRunMode)
		{
			CurrentState = GameplayState.BossBattle;
			yield return null; 
		}

		_targetHandler.BuildBossTargets(_bossObjects.Count);

		float zPos = _gameCamera.transform.position.z;
		List<Vector3> locations = new List<Vector3>() {
			new Vector3(0f, 0f, zPos),
			new Vector3(_sentinelRender.transform.position.x, 0f, zPos)
		};
		_gameCamera.MoveThroughLocationSet(locations, 0.5f, 1f, 2f, BossFlyByEnded);
	}

	private IEnumerator AnimateBossEntranceLevel4(float delay, BossDoorLarge[] bossDoors)
	{
		yield return new WaitForSeconds(delay);
			
		foreach (BossDoorLarge bossDoor in bossDoors)
		{
			bossDoor.GetComponent<BossDoorLarge>().Animate();
			GameObject bossObject = Instantiate(_Level4Boss);
			SpriteRenderer bossRenderer = bossObject.GetComponent<SpriteRenderer>();
			bossRenderer.enabled = false;
			SpriteHelper.SetAlpha(bossRenderer, 0.0f, true);
			bossObject.transform.position = bossDoor.transform.position;
			bossObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			AddToBossList(bossObject);

			// Level 4 starts each boss's fade-in inside the spawn loop, before the camera route is
			// built.
			StartCoroutine(AnimateBossTransformFadeIn(bossRenderer, 1.5f));
		}
		
		if (IsBossRunMode)
		{
			CurrentState = GameplayState.BossBattle;
			yield return null; 
		}

		_targetHandler.BuildBossTargets(_bossObjects.Count);

		// The camera visits every registered boss's x in spawn order and ends at the Sentinel.
		List<Vector3> locations = new List<Vector3>();
		foreach (Armour bossObject in _bossObjects)
		{
			locations.Add(new Vector3(bossObject.transform.position.x, 0f, _gameCamera.transform.position.z));
		}
		locations.Add(new Vector3(_sentinelRender.transform.position.x, 0f, _gameCamera.transform.position.z));
		_gameCamera.MoveThroughLocationSet(locations, 0.5f, 1f, 2f, BossFlyByEnded);
	}

	private IEnumerator AnimateBossEntranceLevel5(float delay, SaucerDoors[] bossDoors)
	{
		yield return new WaitForSeconds(delay);

		foreach (SaucerDoors bossDoor in bossDoors)
		{
			bossDoor.Open();
			GameObject bossObject = Instantiate(_Level5BossA);
			SpriteRenderer bossRenderer = bossObject.GetComponent<SpriteRenderer>();
			bossRenderer.enabled = false;
			SpriteHelper.SetAlpha(bossRenderer, 0.0f, true);
			bossObject.transform.position = bossDoor.transform.position;
			bossObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			AddToBossList(bossObject);
		}
		
		GameObject viperObject = Instantiate(_Level5BossB);
		// The viper starts 250 units past the right bound and tweens to 130 inside it over 5
		// seconds before starting its own movement. Example: maxBounds.x 500 moves it from 750 to
		// 370.
		viperObject.transform.position = new Vector3(_gameWorld.maxBounds.x + 250f, 30f, 1f);
		ViperControl viperControl = viperObject.GetComponent<ViperControl>();
		viperObject.transform.DOMoveX(_gameWorld.maxBounds.x - 130, 5f).OnComplete(delegate 
				{
					viperControl.StartMove();
				});
		AddToBossList(viperObject);

		if (IsBossRunMode)
		{
			CurrentState = GameplayState.BossBattle;
			yield return null; 
		}

		_targetHandler.BuildBossTargets(_bossObjects.Count);

		float zPos = _gameCamera.transform.position.z;
		List<Vector3> locations = new List<Vector3>() {
			new Vector3(0f, 0f, zPos),
			new Vector3(_gameWorld.maxBounds.x - 150f, 0f, zPos), //dummy location for viper
			new Vector3(_sentinelRender.transform.position.x, 0f, zPos)
		};
		_gameCamera.MoveThroughLocationSet(locations, 0.5f, 1f, 2f, BossFlyByEnded);

		// Fades in every registered boss, including the viper added after the saucer loop.
		foreach (Armour bossObject in _bossObjects)
		{
			SpriteRenderer bossRenderer = bossObject.GetComponentInParent<SpriteRenderer>();
			StartCoroutine(AnimateBossTransformFadeIn(bossRenderer, 1.5f));
		}
	}
		
	private IEnumerator AnimateBossEntranceLevel6(float delay)
	{
		yield return new WaitForSeconds(delay);

		GameObject leftBattleOrb = Instantiate(_Level6Boss);
		// Two orbs enter from opposite sides: the left one from below at x -150 heading right, the
		// right one from above at x 150 heading left.
		leftBattleOrb.transform.position = new Vector3(-150f, -(_gameWorld.maxBounds.y * 1.5f), 1f);
		BattleOrb leftBattleOrbController = leftBattleOrb.GetComponent<BattleOrb>();
		leftBattleOrbController.SetDirection(GameGlobals.HorizontalDirection.Right);
		leftBattleOrbController.MoveIntoView();

		GameObject rightBattleOrb = Instantiate(_Level6Boss);
		rightBattleOrb.transform.position = new Vector3(150f, (_gameWorld.maxBounds.y * 1.5f), 1f);
		BattleOrb rightBattleOrbController = rightBattleOrb.GetComponent<BattleOrb>();
		rightBattleOrbController.SetDirection(GameGlobals.HorizontalDirection.Left);
		rightBattleOrbController.MoveIntoView();

		AddToBossList(leftBattleOrb);
		AddToBossList(rightBattleOrb);

		if (IsBossRunMode)
		{
			CurrentState = GameplayState.BossBattle;
			yield return null; 
		}

		_targetHandler.BuildBossTargets(_bossObjects.Count);

		float zPos = _gameCamera.transform.position.z;
		List<Vector3> locations = new List<Vector3>() {
			new Vector3(leftBattleOrb.transform.position.x, 0f, zPos),
			new Vector3(rightBattleOrb.transform.position.x, 0f, zPos),
			new Vector3(_sentinelRender.transform.position.x, 0f, zPos)
		};
		// This route passes 0.25 as its second argument, where the other levels use 0.5.
		_gameCamera.MoveThroughLocationSet(locations, 0.25f, 1f, 2f, BossFlyByEnded);
	}

	private IEnumerator AnimateBossEntranceLevel7(float delay)
	{
		yield return new WaitForSeconds(delay);

		GameObject energizer = Instantiate(_Level7Boss);
		energizer.transform.position = new Vector3(0f, -(_gameWorld.maxBounds.y * 1.5f), 1.0f);
		EnergizerControl controller = energizer.GetComponent<EnergizerControl>();
		controller.MoveIntoView();
		AddToBossList(energizer);

		if (IsBossRunMode)
		{
			CurrentState = GameplayState.BossBattle;
			yield return null; 
		}

		_targetHandler.BuildBossTargets(_bossObjects.Count);

		float zPos = _gameCamera.transform.position.z;
		List<Vector3> locations = new List<Vector3>() {
			new Vector3(0f, 0f, zPos),
			new Vector3(_sentinelRender.transform.position.x, 0f, zPos)
		};
		_gameCamera.MoveThroughLocationSet(locations, 0.5f, 1f, 2f, BossFlyByEnded);
	}

	private IEnumerator AnimateBossEntranceLevel8(float delay)
	{
		yield return new WaitForSeconds(delay);

		float yStartPos = -45f; //slightly down from center since plant can get hidden behind ground targets

		GameObject pytharg = Instantiate(_Level8Boss);
		// Starts beyond the right bound at 1.5 times maxBounds.x, with its controller's
		// StartingPos at x 750 on the same row.
		pytharg.transform.position = new Vector3(_gameWorld.maxBounds.x * 1.5f, yStartPos, 1f);
		PythargControl controller = pytharg.GetComponent<PythargControl>();
		controller.StartingPos = new Vector2(750f, yStartPos);
		AddToBossList(pytharg);
		
		if (IsBossRunMode)
		{
			CurrentState = GameplayState.BossBattle;
			yield return null; 
		}

		_targetHandler.BuildBossTargets(_bossObjects.Count);

		float zPos = _gameCamera.transform.position.z;
		List<Vector3> locations = new List<Vector3>() {
			new Vector3(_gameWorld.maxBounds.x - 150f, 0f, zPos),
			new Vector3(_sentinelRender.transform.position.x, 0f, zPos)
		};
		_gameCamera.MoveThroughLocationSet(locations, 0.5f, 1f, 2f, BossFlyByEnded);
	}

	private IEnumerator AnimateBossEntranceLevel9(float delay)
	{
		yield return new WaitForSeconds(delay);

		GameObject spirok = Instantiate(_Level9Boss);
		spirok.transform.position = new Vector3(0f, -(_gameWorld.maxBounds.y * 1.5f), 1.0f);
		SpirokControl controller = spirok.GetComponent<SpirokControl>();
		controller.MoveIntoView();
		AddToBossList(spirok);

		if (IsBossRunMode)
		{
			CurrentState = GameplayState.BossBattle;
			yield return null; 
		}

		_targetHandler.BuildBossTargets(_bossObjects.Count);

		float zPos = _gameCamera.transform.position.z;
		List<Vector3> locations = new List<Vector3>() {
			new Vector3(0f, 0f, zPos),
			new Vector3(_sentinelRender.transform.position.x, 0f, zPos)
		};
		_gameCamera.MoveThroughLocationSet(locations, 0.5f, 1f, 2f, BossFlyByEnded);
	}

	private IEnumerator AnimateBossEntranceLevel10(float delay)
	{
		yield return new WaitForSeconds(delay);

		GameObject blasterax = Instantiate(_Level10Boss);
		blasterax.transform.position = new Vector3(0f, -(_gameWorld.maxBounds.y * 1.5f), 0.75f);
		BlasteraxControl controller = blasterax.GetComponent<BlasteraxControl>();
		controller.MoveIntoView();
		AddToBossList(blasterax);

		if (IsBossRunMode)
		{
			CurrentState = GameplayState.BossBattle;
			yield return null; 
		}

		_targetHandler.BuildBossTargets(_bossObjects.Count);

		float zPos = _gameCamera.transform.position.z;
		List<Vector3> locations = new List<Vector3>() {
			new Vector3(0f, 0f, zPos),
			new Vector3(_sentinelRender.transform.position.x, 0f, zPos)
		};
		_gameCamera.MoveThroughLocationSet(locations, 0.5f, 1f, 2f, BossFlyByEnded);
	}

	private IEnumerator AnimateBossEntranceLevel11(float delay)
	{
		yield return new WaitForSeconds(delay);

		GameObject spiderManagerObject = Instantiate(_Level11Boss);
		SpiderManager spiderManager = spiderManagerObject.GetComponent<SpiderManager>();
		AddToBossList(spiderManagerObject);

		if (IsBossRunMode)
		{
			CurrentState = GameplayState.BossBattle;
			yield return null; 
		}

		// Level 11 builds one target per hit the spider manager's Armour needs, not one per boss,
		// and reads that Armour from the manager's root object.
		_targetHandler.BuildBossTargets(spiderManagerObject.GetComponent<Armour>()._HitsToKill);

		float zPos = _gameCamera.transform.position.z;
		List<Vector3> locations = new List<Vector3>() {
			new Vector3(175f, 0f, zPos), // avoid building with spikes behind screen
			new Vector3(_sentinelRender.transform.position.x, 0f, zPos)
		};

		// Spider spawning is started with a 1 second argument at the same time as the camera
		// fly-by.
		StartCoroutine(spiderManager.StartSpawning(1f));
		_gameCamera.MoveThroughLocationSet(locations, 0.5f, 1f, 2f, BossFlyByEnded);
	}

	private IEnumerator AnimateBossEntranceLevel12(float delay)
	{
		yield return new WaitForSeconds(delay);

		GameObject mechoid = Instantiate(_Level12Boss);
		mechoid.transform.position = new Vector3(0f, -(_gameWorld.maxBounds.y * 1.5f), 0.75f);
		MechoidControl controller = mechoid.GetComponent<MechoidControl>();
		controller.MoveIntoView();
		AddToBossList(mechoid);

		if (IsBossRunMode)
		{
			CurrentState = GameplayState.BossBattle;
			yield return null; 
		}

		_targetHandler.BuildBossTargets(_bossObjects.Count);

		float zPos = _gameCamera.transform.position.z;
		List<Vector3> locations = new List<Vector3>() {
			new Vector3(0f, 0f, zPos),
			new Vector3(_sentinelRender.transform.position.x, 0f, zPos)
		};
		_gameCamera.MoveThroughLocationSet(locations, 0.5f, 1f, 2f, BossFlyByEnded);
	}

	/// <summary>
	/// Reveals a boss hidden at spawn by enabling its renderer after the delay and fading it in
	/// from scale 0.75 over animDuration. After that it sets any child named Shadow to 0.8 alpha,
	/// so the shadow appears only once the boss is fully visible.
	/// </summary>
	private IEnumerator AnimateBossTransformFadeIn(SpriteRenderer renderer, float delay, float animDuration = 1.5f)
	{
		yield return new WaitForSeconds(delay);

		renderer.enabled = true;
		SpriteHelper.AnimateFadeInFromScale(renderer, animDuration, 0.75f);
		yield return new WaitForSeconds(animDuration);

		Transform shadowChild = renderer.transform.Find("Shadow");
		if (shadowChild != null)
		{
			SpriteRenderer shadowRenderer = shadowChild.GetComponent<SpriteRenderer>();
			SpriteHelper.SetAlpha(shadowRenderer, 0.8f, false);
		}
	}

	private void GameOver()
	{
		// Guards against running twice, since Update and the setter both need the state to become
		// GameOver only once.
		if (CurrentState == GameplayState.GameOver)
			return;
		
		// GameOver has no setter case, so storing it mainly stops Update's survival events and
		// further energy checks.
		CurrentState = GameplayState.GameOver;

		_musicPlayer.Stop();
		_soundFxPlayer.Play("Explosion3");
		_sentinelRender.RemovePowerdroidAttachments();
		
		Vector3 zoomLocation = _sentinelRender.transform.position;
		// Zooms to where the Sentinel was, then hides it and plays the explosion there in slow
		// motion.
		_gameCamera.ZoomToLocation(zoomLocation, 0f, GameOverZoomPercent, 0.3f);
			
		_sentinelRender.gameObject.SetActive(false);
		GameHelper.SetTimeScale(0.35f);
		AnimateSentinelExplosion(_sentinelRender.transform.position);
		// The 1.5 second wait runs in scaled time at 0.35 speed, so it lasts about 4.3 real
		// seconds.
		StartCoroutine(AnimateGameOverEnding(1.5f));
	}

	private void AnimateSentinelExplosion(Vector3 location)
	{
		if (_SentinelExplosionPrefab == null)
			return;
		
		GameObject explosionObject = Instantiate(_SentinelExplosionPrefab);
		// Both explosion effects are placed at z 1, at the Sentinel's x and y.
		explosionObject.transform.position = new Vector3(location.x, location.y, 1f);
		ExplosionHyper explosion = explosionObject.GetComponent<ExplosionHyper>();
		if (explosion != null)
		{
			explosion.RunAnimation();
		}

		GameObject particleObject = Instantiate(_SentinelExplosion2Prefab);
		particleObject.transform.position = new Vector3(location.x, location.y, 1f);
		ExplosionParticles particles = particleObject.GetComponent<ExplosionParticles>();
		if (particles != null)
		{
			particles.RunAnimation("ExplosionStar4");
		}
	}

	/// <summary>
	/// After the wait, raises speed to 0.5 and starts the HUD's game-over screen.
	/// </summary>
	private IEnumerator AnimateGameOverEnding(float delaySeconds)
	{
		yield return new WaitForSeconds(delaySeconds);
	
		GameHelper.SetTimeScale(0.5f);

		GameObject hudObject = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.HUD);
		if (hudObject != null)
		{
			GameOverHandler hudGameOverHandler = hudObject.GetComponent<GameOverHandler>();
			hudGameOverHandler.Run();
		}
	}

	/// <summary>
	/// Starts at the 0.5 time scale left by BossDestroyed, so the first scaled waits of 0.75 and
	/// 1.15 seconds last 1.5 and 2.3 real seconds. Time scale returns to 1 before the jump so it
	/// lasts a real 0.35 seconds.
	/// </summary>
	private IEnumerator WarpOut()
	{		
		float warpBuildUpDelay = 1.0f; // in seconds
		float warpDistance = 350f;
		float warpDuration = 0.35f; // in seconds
		
		_sentinelRender.RemovePowerdroidAttachments();
		_sentinelRender.ClearSpriteAnimations();
		_gameCamera.Zoom(0.0f, 120.0f, warpBuildUpDelay);
		_musicPlayer.Stop();

		yield return new WaitForSeconds(0.75f);

		_sentinelRender.AnimateWarpOutHot(warpBuildUpDelay);
		_soundFxPlayer.Play("EngineWarp");

		yield return new WaitForSeconds(warpBuildUpDelay + 0.15f);

		Time.timeScale = 1;
		_playerWarp.AnimateWarpOut(warpDistance, warpDuration);
		
		Vector3 moveBy;
		// The jump follows the Sentinel's facing, and the camera moves by the same 350 units so
		// the Sentinel stays in frame.
		if (_sentinelMotion.CurrentDirection == SentinelMotion.Direction.Right)
		{
			moveBy = new Vector3(warpDistance, 0f, 0f);
		}
		else
		{
			moveBy = new Vector3(-warpDistance, 0f, 0f);
		}
		// DOBlendableMoveBy adds its offset to other tweens on the same transform instead of
		// replacing them.
		_sentinelRender.transform.DOBlendableMoveBy(moveBy, warpDuration);
		_gameCamera.transform.DOBlendableMoveBy(moveBy, warpDuration);
		_soundFxPlayer.Play("ZoomOut", 0.1f);

		yield return new WaitForSeconds(warpDuration);

		_curtainRender.AnimateBlue(10);
		_gameCamera.Shake(12.0f);
		ControllerHelper.Base().VibrateStart(VibrateIntensity.Strong);

		yield return new WaitForSeconds(0.5f);

		// start destruct sequence
		CurrentState = GameplayState.DestructSequence;
	}

	/// <summary>
	/// Fades music out over 0.25 seconds and the curtain to black over fadeDuration. Daylight is
	/// restored behind the black curtain before the destroyer's sequence starts.
	/// </summary>
	private IEnumerator StartDestructSequence(float delaySeconds)
	{
		yield return new WaitForSeconds(delaySeconds);

		float fadeDuration = 1f;
		_musicPlayer.FadeToVolume(0.0f, 0.25f);
		_curtainRender.FadeOut(fadeDuration, 1.0f, ColourHelper.BlackColour);
		yield return new WaitForSeconds(fadeDuration);

		if (_sceneLight != null)
		{
			_sceneLight.SetDayLight();
		}

		if (_destructSequence != null)
		{
			_destructSequence.StartSequence();
		}
	}
		
	/// <summary>
	/// Uses the Armour on the root or else the first one found among its children. A boss without
	/// Armour is not tracked, so it never counts toward BossBattle completion.
	/// </summary>
	private void AddToBossList(GameObject boss)
	{
		Armour armourObject = boss.GetComponent<Armour>();
		if (armourObject == null)
		{
			armourObject = boss.GetComponentInChildren<Armour>();
		}

		if (armourObject != null)
		{
			_bossObjects.Add(armourObject);
		}
	}

	/// <summary>
	/// Stops every running DOTween tween and sequence before fading to the LevelComplete scene.
	/// </summary>
	private void LoadLevelCompleteScene()
	{
		DOTween.KillAll(); // cleanup sequences, not needed anymore
		SceneFader.Instance.FadeToScene("LevelComplete", false);
	}
}
