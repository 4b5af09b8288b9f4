/*
 * Draws the level timer on the HUD camera as minute and second digit sprites on either side of a
 * separator image. In surge mode it also flashes a minute counter with a sound at each new minute.
 * Awake finds the managers on the Game-tagged object, measures the orthographic bounds and routes
 * game-event time to the player's CurrentTimer. Start zeroes that timer. Update writes the elapsed
 * time into it each frame until the level ends, and RefreshDisplayTime redraws only when the
 * minutes or seconds change.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Camera))]
public class TimeHandler : MonoBehaviour
{
	// Forms the seperator between MM and SS
	public Texture2D _seperatorImage;

	#region Timings

	/// <summary>
	/// Time.time when timing began; while Update returns early, CurrentTimer keeps its last value.
	/// </summary>
	private float _startTime;
	/// <summary>
	/// Last drawn values, used to skip unchanged redraws and to detect a new minute.
	/// </summary>
	private int _lastMins = 0;
	private int _lastSecs = 0;

	#endregion

	#region Managers/Controllers, Renderers and Graphic Elements

	private GameplayManager _gameplayManager;
	private SurgeManager _surgeManager;
	private Bounds _ScreenBounds;
	private Camera _HUDCamera;
	private GameObject _seperatorSprite;
	private GameObject _MinsSprite;
	private GameObject _SecsSprite;
	private GameObject _SurgeMinsSprite;
	private SoundFxPlayer _soundPlayer;

	#endregion

	public float SafeAreaPaddingX = 15;
	public float SafeAreaPaddingY = 15;
	public Color SurgeMinuteCountColour = ColourHelper.GreenColour;
	public Color TimerColour = ColourHelper.CyanColour;

	#region Initialisation Routines

	void Awake()
	{
		// Find the GameplayController
		var game = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);

		if (game != null)
		{
			_gameplayManager = game.GetComponent<GameplayManager>();
			_surgeManager = game.GetComponent<SurgeManager>();
		}

		_HUDCamera = GetComponent<Camera>();
		_ScreenBounds = _HUDCamera.OrthographicBounds();
		_soundPlayer = AudioUtils.GetSoundFxPlayer();
		// Game events read their time through this adapter, so they see the same CurrentTimer
		// value the HUD shows.
		HSGlobals.GameGlobals.gameEvent.TimeProvider = new GameEventTimeAdapter();
	}

	void Start()
	{
		// With the mixer on, no separator or digits are created and Update returns early too, so
		// nothing is drawn.
		if (_gameplayManager.IsMixerOn)
			return;
		
		_seperatorSprite = SpriteHelper.CreateGameObjectFromTexture("time-seperator", _seperatorImage, true);

		DrawSeperator();

		// The shared player timer is reset before the first draw, so the level time counts from
		// when this component starts and not from the previous level's time.
		PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentTimer = 0;
		_startTime = Time.time;
		_lastMins = 0;
		_lastSecs = 0;

		RefreshDisplayTime(true);
	}

	#endregion
	#region Display Routines

	void Update()
	{
		if (_gameplayManager.IsMixerOn)
			return;

		// Once the level reaches any of these states, CurrentTimer stops advancing and holds the
		// final time.
		if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossDestroyed ||
			_gameplayManager.CurrentState == GameplayManager.GameplayState.WarpOut ||
			_gameplayManager.CurrentState == GameplayManager.GameplayState.DestructSequence ||
			_gameplayManager.CurrentState == GameplayManager.GameplayState.GameOver)
		{
			return;
		}

		PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentTimer = Time.time - _startTime;
		RefreshDisplayTime();
	}

	private void RefreshDisplayTime(bool alwaysDraw = false)
	{
		int mins = 0, secs = 0;

		CurrentLevelTime(ref mins, ref secs);

		if (alwaysDraw || _lastMins != mins || _lastSecs != secs)
			DrawTime(mins, secs);

		// Fires only on the frame the minute changes, never at 0: going from 0:59 to 1:00 plays
		// the sound and pops a counter showing 1.
		if (_gameplayManager.IsSurgeMode && mins > 0 && _lastMins != mins)
		{
			_soundPlayer.Play("Celebrate2");
			DrawSurgeModeTime(mins);
		}

		_lastMins = mins;
		_lastSecs = secs;
	}

	private void DrawSeperator()
	{
		if (_seperatorSprite == null)
		{
			Debug.Log("Time could not be displayed because a seperator sprite has not been set.");
			return;
		}

		// Special case
		float pos_x = (_gameplayManager.IsSurgeMode) ? 0 : _ScreenBounds.extents.x * 0.5F;

		var seperatorRenderer = _seperatorSprite.GetComponent<SpriteRenderer>();
		// Surge mode centres the separator and enlarges the timer by 1.5; otherwise the separator
		// sits halfway from the centre to the right edge.
		float scale = (_gameplayManager.IsSurgeMode) ? 1.5f : 1f;

		_seperatorSprite.layer = HSGlobals.GameGlobals.GameLayers.HUD;
		_seperatorSprite.transform.parent = transform;
		_seperatorSprite.transform.localPosition = new Vector3(pos_x, _ScreenBounds.extents.y - SafeAreaPaddingY, 1f);
		_seperatorSprite.transform.localScale = new Vector3(scale, scale, scale);
		seperatorRenderer.color = TimerColour;
		SpriteHelper.SetAlpha(seperatorRenderer, 0.75f, true);
		seperatorRenderer.sortingLayerName = HSGlobals.GameGlobals.SortingLayers.Foreground;
	}

	private void DrawTime(int mins, int secs)
	{
		if (_seperatorSprite == null)
		{
			Debug.Log("Time could not be displayed because a seperator sprite has not been set.");
			return;
		}

		float scale = (_gameplayManager.IsSurgeMode) ? 1.5f : 1f;

		// The previous digits are destroyed first so that each redraw leaves exactly one pair.
		if (_MinsSprite != null)
			Destroy(_MinsSprite);

		if (_SecsSprite != null)
			Destroy(_SecsSprite);

		Rect rect;

		var mins_gameObject = Charset.Instance.GetIntAsSprite(mins, out rect, 2, HSGlobals.GameGlobals.SortingLayers.Foreground, HSGlobals.GameGlobals.GameLayers.HUD);
		Charset.ColourCharSetSprite(mins_gameObject, TimerColour);
		mins_gameObject.layer = HSGlobals.GameGlobals.GameLayers.HUD;
		mins_gameObject.transform.parent = transform;
		// Minutes sit left of the separator by half the rect width plus a 3-unit gap, both scaled,
		// and seconds mirror this on the right. With width 20, scale 1.5 and the separator at 0,
		// minutes land at -19.5.
		mins_gameObject.transform.localPosition = new Vector3(_seperatorSprite.transform.localPosition.x - rect.width * 0.5f * scale - 3 * scale, _ScreenBounds.extents.y - SafeAreaPaddingY, 1f);
		mins_gameObject.transform.localScale = new Vector3(scale, scale, scale);
		_MinsSprite = mins_gameObject;

		var secs_gameObject = Charset.Instance.GetIntAsSprite(secs, out rect, 2, HSGlobals.GameGlobals.SortingLayers.Foreground, HSGlobals.GameGlobals.GameLayers.HUD);
		Charset.ColourCharSetSprite(secs_gameObject, TimerColour);
		secs_gameObject.layer = HSGlobals.GameGlobals.GameLayers.HUD;
		secs_gameObject.transform.parent = transform;
		secs_gameObject.transform.localPosition = new Vector3(_seperatorSprite.transform.localPosition.x + rect.width * 0.5f * scale + 3 * scale, _ScreenBounds.extents.y - SafeAreaPaddingY, 1f);
		secs_gameObject.transform.localScale = new Vector3(scale, scale, scale);
		_SecsSprite = secs_gameObject;
	}

	private void DrawSurgeModeTime(int mins)
	{
		if (_SurgeMinsSprite != null)
			Destroy(_SurgeMinsSprite);

		float posX = _ScreenBounds.extents.x * 0.75f;

		Rect rect;

		var mins_gameObject = Charset.Instance.GetIntAsSprite(mins, out rect, 1, HSGlobals.GameGlobals.SortingLayers.Foreground, HSGlobals.GameGlobals.GameLayers.HUD);
		Charset.ColourCharSetSprite(mins_gameObject, SurgeMinuteCountColour);
		mins_gameObject.layer = HSGlobals.GameGlobals.GameLayers.HUD;
		mins_gameObject.transform.parent = transform;
		// Starts flat at z 0; the sequence pulses it to 3.5, then to 1.75, twice, for 0.9 seconds
		// in all.
		mins_gameObject.transform.localScale = new Vector3(1f, 1f, 0f);
		mins_gameObject.transform.localPosition = new Vector3(posX + rect.width, _ScreenBounds.extents.y - SafeAreaPaddingY, 1f);

		_SurgeMinsSprite = mins_gameObject;

		var tweenSequence = DOTween.Sequence();

		tweenSequence.Append(mins_gameObject.transform.DOScale(3.5f, 0.2f));
		tweenSequence.Append(mins_gameObject.transform.DOScale(1.75f, 0.2f));
		tweenSequence.AppendInterval(0.1f);
		tweenSequence.Append(mins_gameObject.transform.DOScale(3.5f, 0.2f));
		tweenSequence.Append(mins_gameObject.transform.DOScale(1.75f, 0.2f));

		tweenSequence.SetEase(Ease.Linear);
	}

	#endregion
	#region Time Calculation Routines

	private void CurrentLevelTime(ref int minutes, ref int seconds)
	{	
		float actualTime = PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentTimer;

		minutes = (int)(actualTime / 60);
		// e.g. 125.7 seconds gives 2 minutes and 5 seconds.
		seconds = (int)(actualTime % 60);

		// Past 99 minutes the display is pinned at 99:99.
		if (minutes > 99)
		{
			minutes = 99;
			seconds = 99;
		}
	}

	#endregion
	#region Inner Event Types

	/// <summary>
	/// Reports the shared player timer as game-event time; Reset leaves the timer alone, and
	/// TimeHandler.Start is what zeroes it.
	/// </summary>
	public class GameEventTimeAdapter : GameEvent.ITimeProvider
	{
		public float Time()
		{
			return PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentTimer;
		}

		public void Reset()
		{
		}
	}

	#endregion
}
