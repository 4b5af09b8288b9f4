using UnityEngine;
using System.Collections;
using DG.Tweening;
using HSGlobals;

public class SentinelMotion : MonoBehaviour {
    #region Types
    public enum Direction
    {
        Right,
        Left
    }
    #endregion // Types

    #region Components

    private Rigidbody2D _rigidBody;
    private GameplayManager _gameplayManager;
    private GameWorld _gameWorld;
    private SentinelActions _sentinelActions;
    private SentinelWarp _sentinelWarp;
    private EngineBoostFX _engineBoostFX;
    private WeaponControl _weaponControl;
    private SpriteRenderer _thrusterRenderer;
    private PoolBuilder _thrustPooler;
    private BoundaryChevron _leftBoundary;
    private BoundaryChevron _rightBoundary;
    private SoundFxPlayer _soundPlayer;
    #endregion

    #region Animation Prefabs

    /// <summary>
    /// This is the swirl that is triggered when making a maneuver.
    /// </summary>
    public Swirl _FlipSwirl;

    public Swirl _DodgeSwirl;

    #endregion

    #region Configuration Members

    /// <summary>
    /// This is our normal looping speed.
    /// </summary>
    public float _StandardSpeed = 150.0f;

    /// <summary>
    /// This is our target speed while boosting.
    /// </summary>
    public float _BoostSpeed = 550.0f;

    /// <summary>
    /// This is our target speed while flipping or rolling.
    /// </summary>
    public float _FlipSpeed = 75.0f;

    /// <summary>
    /// This is our target speed while warping.
    /// </summary>
    public float _WarpSpeed = 400.0f;

    /// <summary>
    /// Acceleration us the rate of change of speed information....
        /// </summary>
    public float _Acceleration = 1250;

    /// <summary>
    /// Standard de-acceleration param.
    /// </summary>
    public float _Deceleration = 500;

    /// <summary>
    /// Quick stop de-acceleration param.
    /// </summary>
    public float _FlipDeceleration = 750;

    /// <summary>
    /// This values reflects how much the user needs to holds the
    /// up/down buttons to trigger a flip along the horizontal axis.
    /// </summary>
    public float _VerticalPushFlipSensitivity = 0.35f;

    /// <summary>
    /// The scalar magnitude of the movement input required to toggle a flip.
    /// </summary>
    public float _FlipSensitivity = 0.90f;

    /// <summary>
    /// This is the scalar magnitude of the movement input required to move vertically at all.
    /// This is a simple dead zone threshold, if the exceed this threshold the player will move
    /// the vertical direction.
    /// </summary>
    public float _UpDownSensitivy = 0.1f;

    /// <summary>
    /// while this number is in pixels per second the actual vertical speed will be zero if we
    /// are flipping.
    /// </summary>
    public float _UpDownSpeed = 150.0f;

    /// <summary>
    /// pitch speed is in (degrees/seconds).
    /// </summary>
    public float _PitchAnglePerSeconds = 250.0f;

    /// <summary>
    /// roll speed is in (degrees/second).
    /// </summary>
    public float _RollAnglePerSecond = 720f;

    #endregion // Configuration

    #region Member Variables & Properties
    /// <summary>
    /// The speed we are currently accelerating or decelerating toward.
    /// </summary>
    private float _targetSpeed;

    /// <summary>
    /// Our current vertical angle of rotation.
    /// The value is [0.0, 180.0] degrees.
    /// </summary>
    /// <value>The pitch.</value>
    public float pitch { get; set; }

    /// <summary>
    /// Our rate of vertical rotation.
    /// The value is in degrees/second.
    /// </summary>
    /// <value>The pitch speed.</value>
    public float pitchSpeed { get; set; }

    /// <summary>
    /// Our current axial angle of rotation.
    /// The value is [0.0, 360.0] degrees.
    /// </summary>
    /// <value>The roll.</value>
    public float roll { get; set; }

    /// <summary>
    /// Our rate of axial rotation.
    /// The value is in degrees/second.
    /// </summary>
    /// <value>The roll speed.</value>
    public float rollSpeed { get; set; }

    /// <summary>
    /// This will make a series of vertical motion requests.
    /// The value is in pixels/second.
    /// </summary>
    /// <value>The up down.</value>
    public float upDown { get; set; }

    /// <summary>
    /// This is how far vertically above center we are in the range of [-1, 1].
    /// 
    /// This reflects the instantaneous value in relation to the pitch.
    /// If we are at (pitch == 0) then height is (sin(0) == 0). 
    /// After we flip it will be (sin(90.0;- == 1).
    /// 
    /// Expose in the event a camera needs to follow us..
    /// </summary>
    /// <value>The height.</value>
    public float height { get; set; }

    /// <summary>
    /// This is our current speed toward the end of the galaxy.
    /// </summary>
    /// <value>The speed.</value>
    public float speed { get; set; }

    /// <summary>
    /// Calculates the current movement direction based on the
    /// current direction of flight...
    /// </summary>
    /// <value>The current direction.</value>
    public Direction CurrentDirection
    {
        get
        {
            // right is default
            Direction result = Direction.Right;

            // determine the real direction we are facing.
            var scaledAngle = 1.0f - pitch / 180.0f;

            // left is less than or equal to half way.
            if ( scaledAngle <= 0.5f )
            {
                result = Direction.Left;
            }
            else
            {
                result = Direction.Right;
            }

            return result;
        }

    }

    private bool Stop { get; set; }

    /// <summary>
    /// Stop zeroes speed for the given number of seconds. If coroutines overlap, the first one to
    /// finish clears Stop for all of them.
    /// </summary>
    public IEnumerator StopSentinel(float duration)
    {
        Stop = true;

        yield return new WaitForSeconds(duration);

        Stop = false;
    }
    /// <summary>
    /// This determines if we are flipping right now.
    /// </summary>
    /// <value><c>true</c> if this instance is flipping; otherwise, <c>false</c>.</value>
    public bool IsFlipping
    {
        get
        {
            // Level flight means pitch is exactly 0 or 180. UpdatePitchAndRoll clamps pitch to
            // those exact values, so this equality test is reliable. A flip that TryFlip started
            // counts before the next physics step moves the pitch.
            return false == InLevelFlight || pitchSpeed != 0.0f;
        }
    }

    /// <summary>
    /// This determines if we are rolling right now.
    /// </summary>
    /// <value><c>true</c> if this instance is rolling; otherwise, <c>false</c>.</value>
    public bool IsRolling
    {
        get
        {
            return rollSpeed != 0.0f;
        }
    }

    /// <summary>
    /// This indicates we are in boost engaged state.
    /// </summary>
    /// <value><c>true</c> if this instance is boosting; otherwise, <c>false</c>.</value>
    public bool IsBoosting
    {
        get
        {
            // Boosting counts once the target speed reaches 85% of the boost speed, for example
            // 467.5 with the default 550. It reads the target speed, not the current speed.
            return _targetSpeed >= _BoostSpeed * 0.85;
        }
    }

    /// <summary>
    /// This reflects when we are concretely flying properly..
    /// Where proper means not flipping either direction.
    /// </summary>
    /// <value><c>true</c> if in normal flight; otherwise, <c>false</c>.</value>
    public bool InLevelFlight 
    {
        get
        {
            return ((pitch == 0.0f) || (pitch == 180.0f));
        }
    }
    #endregion

    #region Member Functions 

    private void Awake()
    {
        _rigidBody = this.GetComponent<Rigidbody2D>();
        _gameWorld = GameObject.FindObjectOfType<GameWorld>();
        _sentinelActions = this.GetComponent<SentinelActions>();
        _sentinelWarp = this.GetComponent<SentinelWarp>();
        _engineBoostFX = this.GetComponentInChildren<EngineBoostFX>();
        _weaponControl = this.GetComponent<WeaponControl>();

        // Get our Thruster's SpriteRenderer Component to allow us to toggle it when flipping..
        var thrusterTransform = this.transform.Find("Thruster");
        // Find returns null when a child is missing, so the ship prefab must have children named
        // "Thruster" and "ThrustPooler" or these lines throw.
        _thrusterRenderer = thrusterTransform.GetComponent<SpriteRenderer>();

        // Get our thruster boost trail pooler
        var thrustFXTransform = this.transform.Find("ThrustPooler");
        _thrustPooler = thrustFXTransform.GetComponent<PoolBuilder>();

        // Get our Game Object game component instance
        var game = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }
        
        var lboundGO = GameObject.Find("LevelBoundaryLeft");
        if (lboundGO != null)
        {
            _leftBoundary = lboundGO.transform.GetComponentInChildren<BoundaryChevron>();
        }

        var rboundGO = GameObject.Find("LevelBoundaryRight");
        if (rboundGO != null)
        {
            _rightBoundary = rboundGO.transform.GetComponentInChildren<BoundaryChevron>();
        }

        _soundPlayer = AudioUtils.GetSoundFxPlayer();
    }

    // Use this for initialization
    void Start () {
        _targetSpeed = _StandardSpeed;
        pitch = 0.0f;
        pitchSpeed = 0.0f;
        roll = 0.0f;
        rollSpeed = 0.0f;
        height = 0.0f;
        speed = _StandardSpeed;
    }

    public void TryFlip()
    {
        if (IsFlipping == true)
        {
            return;
        }

        if (_sentinelWarp.IsWarping == true)
        {
            return;
        }

        // A flip always turns toward the other level pitch: starting at 0 it climbs to 180, and
        // starting at 180 it falls back to 0.
        if (pitch == 0.0f)
        {
            pitchSpeed = _PitchAnglePerSeconds;
        }
        else if (pitch == 180.0f)
        {
            pitchSpeed = -_PitchAnglePerSeconds;
        }

        AnimateFlipSwirl(false);
    }

    /// <summary>
    /// This function will flip the roll value every 360 degrees with a constant speed.
    /// </summary>
    public void TryRoll()
    {
        if (IsFlipping == true)
        {
            return;
        }

        // A roll runs at a fixed 720 degrees per second, so a full 360-degree roll takes 0.5 s
        // before UpdatePitchAndRoll stops it.
        rollSpeed = _RollAnglePerSecond;
    }

    public void AnimateFlipSwirl(bool dodge = false)
    {

        if (dodge == true)
        {
            PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevelAggregates.EnemiesDodged++;
            MixerManager mixerManager = FindObjectOfType<MixerManager>();
            if (mixerManager != null)
            {
                mixerManager.Dodged();
            }
        }

        var swirl = dodge == true ? GameObject.Instantiate<Swirl>(_DodgeSwirl) : GameObject.Instantiate<Swirl>(_FlipSwirl); 
        if (swirl == null)
        {
            return;
        }

        var spriteRenderer = swirl.GetComponent<SpriteRenderer>();

        // Needs to be child of player so it will move with, and rotate properly (relative to) Sentinel
        spriteRenderer.transform.parent = this.transform;
        spriteRenderer.transform.localPosition = new Vector3(0, 0, 0);
        
        const float swirlSeconds = 0.5f;
        // The swirl spins clockwise (-360) when facing right and counterclockwise when facing
        // left.
        float rotationDirection = (CurrentDirection == Direction.Right) ? -360 : 360;

        var swirlSequence = DOTween.Sequence();
        swirlSequence.Append(spriteRenderer.DOFade(0.0f, swirlSeconds));
        swirlSequence.Insert(0.0f,
        spriteRenderer.transform.DORotate(new Vector3(0, 0, rotationDirection), swirlSeconds, RotateMode.LocalAxisAdd)
            .SetEase(Ease.Linear));

        swirlSequence.OnComplete(() =>
        {
            // The swirl object destroys itself when the fade and spin finish, so each flip creates
            // one short-lived instance.
            GameObject.Destroy(spriteRenderer.gameObject);
        });

        swirlSequence.Play();

        if (dodge == true)
        {
            _soundPlayer.Play("FlipDodge", 0.0f);
        }
    }

    private void ProcessActions()
    {
        // cancel all movement processing if we are paused or the system prompt is displayed...
        if ( _gameplayManager.IsPaused || HSGlobals.GameGlobals.IsSystemPromptDisplayed)
        {
            return;
        }

        // If we are flipping or rolling, we will disable our thruster graphic as well as ignore up/down (zero speed)
        bool enableThruster = true;

        if ( _sentinelActions.isFiring == true )
        {

            _weaponControl.Fire();
        }

        // Process up/down movement only if we are not warping so we don't veer off target!
        if (false == _sentinelWarp.IsWarping)
        {
            if (_sentinelActions.moveVertical < -_UpDownSensitivy)
            {
                upDown = -_UpDownSpeed;
            }
            else if (_sentinelActions.moveVertical > _UpDownSensitivy)
            {
                upDown = _UpDownSpeed;
            }
            else
            {
                upDown = 0.0f;
            }
        }

        // trigger flipping logic...
        var vertAxisValue = Mathf.Abs(_sentinelActions.moveVertical);

        // Machine guns disabled - don't trigger flip when firing diagonally (up toward machine guns in downward firing mode)
        if ((vertAxisValue == 1.0f) || (vertAxisValue < _VerticalPushFlipSensitivity))
        {
            // if moving left - this could be inlined in TryFlip but we need to know the delta...
            if ( _sentinelActions.moveHorizontal < -_FlipSensitivity && pitch == 0.0f )
            {
                TryFlip();
            }

            // if moving right...
            if ( _sentinelActions.moveHorizontal > _FlipSensitivity && pitch == 180 )
            {
                TryFlip();
            }
        }

        UpdateTargetSpeed();

        if ( true == IsFlipping )
        {
            enableThruster = false;
        }

        if ( true == IsRolling )
        {
            enableThruster = false;
        }

        ThrusterEnable( enableThruster );
    }

    private void UpdateTargetSpeed()
    {
        bool configured = false;
        // Priority order is warp-in, then stop, then boost (only in level flight), then flipping,
        // then standard. The first match wins.
        if (configured == false && _gameplayManager.CurrentState == GameplayManager.GameplayState.WarpIn)
        {
            _targetSpeed = _WarpSpeed;
            _engineBoostFX.boosting = false;
            configured = true;
        }

        if (configured == false && Stop == true)
        {
            _targetSpeed = 0.0f;
            _engineBoostFX.boosting = false;
            configured = true;
        }

        if ( configured == false && _sentinelActions.boost == true && true == InLevelFlight )
        {
            _targetSpeed = _BoostSpeed;
            _engineBoostFX.boosting = _sentinelActions.boost;
            configured = true;
        }

        if ( configured == false && IsFlipping == true )
        {
            _targetSpeed = _FlipSpeed;
            _engineBoostFX.boosting = false;
            configured = true;
        }

        if ( configured == false )
        {
            _targetSpeed = _StandardSpeed;
            _engineBoostFX.boosting = false;
            configured = true;
        }
    }

    private void CheckWorldBounds()
    {
        float oldY = transform.position.y;

        {
            if (_gameWorld.UseWorldWrap)
            {
                if (transform.position.x < _gameWorld.minBounds.x)
                {
                    // Teleport to opposite edge when leaving screen
                    if (_rigidBody.velocity.x < 0)
                    {
                        // Wrapping only happens while moving outward, so a ship just placed at the
                        // far edge and moving back inward is not sent straight back.
                        transform.position = new Vector3(_gameWorld.maxBounds.x, oldY);
                    }
                }
                if (transform.position.x > _gameWorld.maxBounds.x)
                {
                    if (_rigidBody.velocity.x > 0)
                    {
                        transform.position = new Vector3(_gameWorld.minBounds.x, oldY);
                    }
                }
            }

            else
            {
                if (transform.position.x < _gameWorld.minBounds.x)
                {
                    // If going left, then flip
                    if (_rigidBody.velocity.x < 0)
                    {
                        // Past an edge while still moving outward, the ship flips back. TryFlip
                        // ignores repeat calls while the flip is running.
                        TryFlip();
                        _leftBoundary.Animate();
                    }
                }
                if (transform.position.x > _gameWorld.maxBounds.x)
                {
                    if (_rigidBody.velocity.x > 0)
                    {
                        TryFlip();
                        _rightBoundary.Animate();
                    }
                }
            }
        }
    }

    private float CalculateHorizontalVelocity
    (
        float direction,
        float deltaTime
    )
    {
        float speedGap = _targetSpeed - speed;
        float acceleration;
        // Speeding up adds at most _Acceleration per second, but never more than the remaining
        // gap: with speed 150 and target 550, the rate is min(400, 1250) = 400 per second. Slowing
        // down always uses the full deceleration rate.
        if (speedGap > 0)
        {
            acceleration = Mathf.Clamp(speedGap, -_Acceleration, _Acceleration);
        }
        else
        {
            acceleration = IsFlipping == true ? -_FlipDeceleration : -_Deceleration;
        }
        speed += acceleration * deltaTime;

        if (this.Stop == true)
        {
            speed = 0;
        }
        else
        {
            // Speed is kept between 150 and 550, so a flip target of 75 or a stop target of 0
            // cannot take speed below standard here. Only the Stop flag sets speed to 0.
            speed = Mathf.Clamp(speed, _StandardSpeed, _BoostSpeed);
        }

        return speed * direction;
    }

    private void UpdatePitchAndRoll( float deltaTime )
    {
        pitch += pitchSpeed * deltaTime;
        roll += rollSpeed * deltaTime;

        // Pitch is clamped to exactly 0 or 180 and its speed cleared, which ends the flip and
        // brings back the level-flight state.
        if ( pitch <= 0.0f )
        {
            pitch = 0.0f;
            pitchSpeed = 0.0f;
        }
        else if ( pitch >= 180.0f )
        {
            pitch = 180.0f;
            pitchSpeed = 0.0f;
        }
        
        if ( roll >= 360.0f )
        {
            // A finished roll resets to 0 instead of wrapping, so each TryRoll call gives one full
            // turn.
            roll = 0.0f;
            rollSpeed = 0.0f;
        }

        height = Mathf.Sin( Mathf.Deg2Rad * pitch );
    }

    private void UpdateMotion( float deltaTime )
    {
        Vector2 nextVelocity = Vector2.zero;

        var y = this.transform.position.y;

        if ( upDown < 0.0f )
        {
            // Vertical movement stops at the world's top and bottom edges, but only in the outward
            // direction, so the ship can still move back inward.
            if ( y <= _gameWorld.minBounds.y )
            {
                upDown = 0.0f;
            }
        }

        if ( upDown > 0.0f )
        {
            if ( y >= _gameWorld.maxBounds.y )
            {
                upDown = 0.0f;
            }
        }

        nextVelocity.y = upDown;
        // cos(pitch) carries both direction and slowdown: +1 at pitch 0, -1 at 180, and 0 at
        // mid-flip (90), where horizontal motion stops.
        nextVelocity.x = CalculateHorizontalVelocity(Mathf.Cos(Mathf.Deg2Rad * pitch), deltaTime);
        _rigidBody.velocity = nextVelocity;
    }

    private void Update()
    {
        ProcessActions();
        UpdateBoostTrail();
        CheckWorldBounds();
    }

    /// <summary>
    /// All state changes including rendering happen in update so we scale with the
    /// displays framerate but all motion updates happen in fixed update so we are
    /// tick synchronous with physics and raycasts..
    /// </summary>
    private void FixedUpdate()
    {
        UpdatePitchAndRoll( Time.fixedDeltaTime );
        
        // Pitch and roll keep animating even when the manager blocks motion; only the velocity
        // update is skipped.
        if (_gameplayManager.IsSentinelMotionAllowed)
        {
            UpdateMotion(Time.fixedDeltaTime);
        }
    }

    private void ThrusterEnable( bool enable )
    {
        if ( _thrusterRenderer == null )
        {
            return;
        }
        if ( _thrusterRenderer.enabled != enable )
        {
            _thrusterRenderer.enabled = enable;
        }
    }

    private void UpdateBoostTrail()
    {

        if (IsFlipping == true)
        {
            return;
        }

        if (IsBoosting == false)
        {
            return;
        }

        // A value of 0 out of {0,1,2} happens on about one frame in three, which thins out the
        // trail spawns.
        var chance = Random.Range(0, 3);

        // skip this update randomly.
        if ( 0 != chance )
        {
            return;
        }

        var thrustObject = _thrustPooler.GetObjectFromPool();
        if (thrustObject != null)
        {
            var thrustFX = thrustObject.GetComponent<ThrustTrailFX>();
            if (thrustFX != null)
            {
                // place the trail behind the ship
                var offset = CurrentDirection == Direction.Right ? -10.0f: 10.0f;

                var thrustPos = new Vector3(
                        this.gameObject.transform.position.x + offset,
                        this.gameObject.transform.position.y,
                        -5.0f
                );

                thrustObject.transform.position = thrustPos;

                thrustFX.Run();
            }
        }

    }

    #endregion

}
