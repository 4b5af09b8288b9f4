using DG.Tweening;
using InControl;
using UnityEngine;

/// <summary>
/// Reads player input and forwards it to the sentinel's actions.
/// </summary>
public class SentinelInput : MonoBehaviour
{
	/// <summary>
	/// Custom PlayerActionSet class.
	/// It contains one-axis PlayerActions that are bound to left,
	/// right, up, down (arrow keys and gamepad stick, et cetera).
	/// </summary>
	public class ControlActions : PlayerActionSet
	{
		public PlayerAction Function1;
		public PlayerAction Function2;
		public PlayerAction Function3;
		public PlayerAction Left;
		public PlayerAction Right;
		public PlayerOneAxisAction LeftRight;
		public PlayerAction Up;
		public PlayerAction Down;
		public PlayerOneAxisAction UpDown;
		public PlayerAction Fire;
        public PlayerAction Boost;
        public PlayerAction Pause;

        /// <summary>
        /// Standard Constructor
        /// </summary>
        public ControlActions()
		{
			Function1 = CreatePlayerAction( "Function1" );
			Function2 = CreatePlayerAction( "Function2" );
			Function3 = CreatePlayerAction( "Function3" );
            // Other actions
			Left = CreatePlayerAction( "Move Left" );
			Right = CreatePlayerAction( "Move Right" );
			// Left is the negative side and Right the positive side, so LeftRight reads -1 for
			// full left and +1 for full right.
			LeftRight = CreateOneAxisPlayerAction( Left, Right );
			Up = CreatePlayerAction( "Move Up" );
			Down = CreatePlayerAction( "Move Down" );
			// Down is passed first so UpDown reads negative for down and positive for up, which
			// matches the sign SentinelMotion compares against its vertical sensitivity.
			UpDown = CreateOneAxisPlayerAction( Down, Up );
			Fire = CreatePlayerAction( "Fire" );
            Boost = CreatePlayerAction("Boost");
			Pause = CreatePlayerAction( "Pause" );
		}
	}

	#region Member Variables and Properties

    /// <summary>
    /// This is the custom player action set holding this sentinel's bindings.
    /// </summary>
    private ControlActions _controlActions;

    /// <summary>
    /// Reference to the global Game Object
    /// </summary>
    private GameplayManager _gameplayManager;

    /// <summary>
    /// This is our global sentinel actions object
    /// </summary>
    private SentinelActions _sentinelActions;

    /// <summary>
    /// Time to start boosting
    /// </summary>
    private float _boostTime;

    /// <summary>
    /// Set this to the time before boost activates after either pushing forward button or pressing boost button
    /// </summary>
    public float _BoostActivationTime = 0.35f;

    #endregion

    void Awake()
    {
        // Get our Game Object game component instance
        var game = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }

        _sentinelActions = this.GetComponent<SentinelActions>();
    }

    void Start()
    {
        // Touch controls start enabled only when touch is both configured and supported;
        // UpdateTouchControlVisibility re-checks this every frame.
        TouchManager.ControlsEnabled = HSGlobals.GameGlobals.RunFromTouch && Input.touchSupported;
        
        // The action set has to exist before any bindings are added, and Update dereferences it,
        // so Update relies on Start having run first.
        _controlActions = new ControlActions();

        // Zero means "no boost countdown running"; DetectBoost treats any other value as the time
        // boost becomes active.
        _boostTime = 0f;

        _controlActions.Function1.AddDefaultBinding( Key.Key1 );
        _controlActions.Function2.AddDefaultBinding( Key.Key2 );
        _controlActions.Function3.AddDefaultBinding( Key.Key3 );

        _controlActions.Left.AddDefaultBinding( Key.LeftArrow );
        _controlActions.Left.AddDefaultBinding( Key.A );
        _controlActions.Left.AddDefaultBinding( InputControlType.LeftStickLeft );
        _controlActions.Left.AddDefaultBinding( InputControlType.DPadLeft );

        _controlActions.Right.AddDefaultBinding( Key.RightArrow );
        _controlActions.Right.AddDefaultBinding( Key.D );
        _controlActions.Right.AddDefaultBinding( InputControlType.LeftStickRight );
        _controlActions.Right.AddDefaultBinding( InputControlType.DPadRight );

        _controlActions.Up.AddDefaultBinding( Key.UpArrow );
        _controlActions.Up.AddDefaultBinding( Key.W );
        _controlActions.Up.AddDefaultBinding( InputControlType.LeftStickUp );
        _controlActions.Up.AddDefaultBinding( InputControlType.DPadUp );

        _controlActions.Down.AddDefaultBinding( Key.DownArrow );
        _controlActions.Down.AddDefaultBinding( Key.S );
        _controlActions.Down.AddDefaultBinding( InputControlType.LeftStickDown );
        _controlActions.Down.AddDefaultBinding( InputControlType.DPadDown );

        _controlActions.Fire.AddDefaultBinding( Key.Z );
        _controlActions.Fire.AddDefaultBinding( Key.M );
        _controlActions.Fire.AddDefaultBinding( Key.Space);
        // Two remappable buttons are bound to Fire as well, so the fire buttons can follow the
        // platform's button layout.
        _controlActions.Fire.AddDefaultBinding(HSGlobals.GameGlobals.RemappedAction1);
        _controlActions.Fire.AddDefaultBinding(HSGlobals.GameGlobals.RemappedAction2);
        // Action3 and Action4 are bound to both Fire and Boost, so holding either one fires and
        // also starts the boost countdown.
        _controlActions.Fire.AddDefaultBinding( InputControlType.Action3 );
        _controlActions.Fire.AddDefaultBinding( InputControlType.Action4 );
        _controlActions.Fire.AddDefaultBinding(InputControlType.RightStickX);
        _controlActions.Fire.AddDefaultBinding(InputControlType.RightStickY);
        _controlActions.Fire.AddDefaultBinding(InputControlType.RightBumper);

        _controlActions.Boost.AddDefaultBinding(InputControlType.Action3);
        _controlActions.Boost.AddDefaultBinding(InputControlType.Action4);
        _controlActions.Boost.AddDefaultBinding(InputControlType.RightTrigger);

        _controlActions.Pause.AddDefaultBinding( Key.P );
        _controlActions.Pause.AddDefaultBinding(Key.H);
        _controlActions.Pause.AddDefaultBinding(InputControlType.Command );
        _controlActions.Pause.AddDefaultBinding( InputControlType.Menu );
    }

    private void UpdateTouchControlVisibility()
    {
        // Hard off
        if (!HSGlobals.GameGlobals.RunFromTouch)
        {
            TouchManager.ControlsEnabled = false;
            return;
        }
        
        if(!Input.touchSupported)
        {
            TouchManager.ControlsEnabled = false;
            return;
        }

        // Each axis counts by its size, so opposite diagonal inputs (for example +0.7 and -0.7)
        // still count as gamepad input.
        var dInput = Mathf.Abs(_controlActions.LeftRight) + Mathf.Abs(_controlActions.UpDown);

        // A touch switches the on-screen controls on, and a button press or stick movement
        // switches them off; with neither, the current state stays as it is.
        if (TouchManager.TouchCount > 0)
        {
            TouchManager.ControlsEnabled = true;
        }
        else if (InputManager.ActiveDevice != null)
        {
            if (InputManager.ActiveDevice.AnyButton.IsPressed || dInput > 0.0f)
            {
                TouchManager.ControlsEnabled = false;
            }
        }
        
    }

    void Update()
    {
        // The device is set again every frame so the bindings follow whichever input device the
        // platform reports as active.
        _controlActions.Device = PlatformUserManager.GetActiveInputDevice();

        // If system prompt is displayed, don't process game input by returning
        if (HSGlobals.GameGlobals.IsSystemPromptDisplayed)
        {
            return;
        }

        // The touch check runs only when no system prompt is showing, so touch visibility is not
        // changed while a prompt is up.
        UpdateTouchControlVisibility();

        HandleFunctionKeyPress();

        // process the pause action before allowing the game to process anything
        // else since pausing needs to be the highest priority of actions...
        if (!DetectPause() )
        {
            ProcessMove();
            DetectBoost();
            DetectFire();
        }
    }

    /// <summary>
    /// This function will detect if the Pause action key has been pressed and return a raw value as
    /// well as set the game to the pause state if not already paused.
    /// </summary>
    /// <returns>True if the pause key has been pressed, false otherwise.</returns>
    private bool DetectPause()
    {
        // do nothing if pause key has not been pressed, or we are already paused
        if ( !_controlActions.Pause.IsPressed || _gameplayManager == null || _gameplayManager.IsPaused )
        {
            return false;
        }

        _gameplayManager.GamePause( true );

        return true;
    }

    /// <summary>
    /// This function will update the various movement values from raw input controller value(s).
    /// </summary>
    private void ProcessMove()
    {
        _sentinelActions.moveHorizontal = _controlActions.LeftRight;
        _sentinelActions.moveVertical = _controlActions.UpDown;
    }

    /// <summary>
    /// This function will return the value of the fire button.
    /// </summary>
    /// <returns>True if the fire action key has been pressed, false otherwise.</returns>
    private bool DetectFire()
    {
        if ( _controlActions.Fire.WasPressed )
        {
            // Fire is true only on the press frame, then autoFire takes over while the button is
            // held; if none of the three states match, the previous values stay in place.
            _sentinelActions.fire = true;
            _sentinelActions.autoFire = false;
        }
        else if ( _controlActions.Fire.IsPressed )
        {
            _sentinelActions.fire = false;
            _sentinelActions.autoFire = true;

        }
        else if ( _controlActions.Fire.WasReleased )
        {
            _sentinelActions.fire = false;
            _sentinelActions.autoFire = false;
        }

        // The return value is the isFiring value from SentinelActions, not the fire flag set
        // above, and Update does not use it.
        return _sentinelActions.isFiring;
    }

    /// <summary>
    /// This function will return the value of the boost action and the raw value of the boost key itself if pressed.
    /// </summary>
    /// <returns>True if the boost action key has been pressed, false otherwise</returns>
    private bool DetectBoost()
    {
        InputDevice inputDevice = InputManager.ActiveDevice;

        // Use a sentinel value which allows us to disable the dpad x-axis (left and right) from triggering an enable of the boost mode
        bool boostEnabled = false;

        // If boost button pressed
        if ( _controlActions.Boost.IsPressed )
        {
            boostEnabled = true;
        }
        // Otherwise make sure we disable the boost if we start heading left or right
        else if (_controlActions.LeftRight.IsPressed)
        {
            boostEnabled = true;

            // Player is trying to move, so remove boost - manual DPad support, now corrected
            if (   inputDevice.GetControl(InputControlType.LeftStickLeft).IsPressed 
                || inputDevice.GetControl(InputControlType.LeftStickRight).IsPressed 
                || inputDevice.GetControl(InputControlType.DPadLeft).IsPressed
                || inputDevice.GetControl(InputControlType.DPadRight).IsPressed 
                )
            {
                boostEnabled = false;
            }
        }

        // Check to see if we are holding down the boost button or the forward movement control
        if ( boostEnabled )
        {
            // On the first held frame this only starts the countdown. With the default 0.35 s, a
            // hold starting at t = 10.0 turns boost on at the first frame after t = 10.35.
            if ( _boostTime == 0 )
            {
                _boostTime = Time.time + _BoostActivationTime;

                _sentinelActions.boost = false;
            }
            // If we are past the time to enable boost then do it!
            else if ( Time.time > _boostTime )
            {
                // Increment the boost counter for this player (P1 or P2) once per boost...
                if ( !_sentinelActions.boost )
                {
                    PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentLevelAggregates.SpeedBoosts++;
                }

                _sentinelActions.boost = true;
            }
        }
        // Disable boost when it is activated and then if forward control gets released
        else
        {
            _sentinelActions.boost = false;
            // Resetting to 0 means the next hold has to wait through the full activation delay
            // again.
            _boostTime = 0;
        }

        return boostEnabled;
    }

    /// <summary>
    /// Logs presses of the function keys.
    /// </summary>
    private void HandleFunctionKeyPress()
    {
        // The else-if chain logs only one function key per frame, checked in the order 1, 2, 3.
        if ( _controlActions.Function1.WasPressed )
        {
            Debug.Log( "F1 Pressed" );
        }
        else if ( _controlActions.Function2.WasPressed )
        {
            Debug.Log( "F2 Pressed" );
        }
        else if ( _controlActions.Function3.WasPressed )
        {
            Debug.Log( "F3 Pressed" );
        }
    }
}
