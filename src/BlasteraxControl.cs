/*
 * Drives one enemy through a timed state machine that Update advances each frame. MoveIntoView
 * tweens it to y = 0 and then hands over to TrackPlayer. TrackPlayer re-aims the rigidbody at
 * random points near the SentinelRender until MoveStateTimer runs out, and then ChooseFireState
 * picks Firing (paired pooled shots) or Beam (two child beams plus a looping vertical tween).
 * Either fire state returns to TrackPlayer once its own timer expires. The timestamp fields use 0
 * to mean "not set", and the Has…Elapsed properties read them. OnTakeDamage and OnDestroyed handle
 * hits, bonuses and the staged explosion, and _isExploding freezes the rest.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using HyperSentinel.Controller;
using UnityEngine;

public class BlasteraxControl : MonoBehaviour
{
    public ExplosionEffect DestroyedExplosionEffect;
    public ExplosionEffect DestroyedExplosionEffect2;
    public GameObject ExplosionStar4;
    public GameObject BeamPrefab;
    /// <summary>
    /// One radius serves two checks: Update stops movement whenever the sentinel is outside it, and
    /// rear fire also needs the sentinel inside it.
    /// </summary>
    public float DetectionRadius = 300;
    public float Speed = 250;
    /// <summary>
    /// The minimum number of seconds between re-aims while tracking. StartMove sets a new velocity
    /// each time this passes.
    /// </summary>
    public float MoveTimer = 0.2f;
    /// <summary>
    /// How long TrackPlayer lasts, counted from when SetNewMoveState stamps _LastMoveStateTime,
    /// before a fire state is chosen.
    /// </summary>
    public float MoveStateTimer = 4f;
    public float FireStateTimer = 2;
    public float BeamStateTimer = 10;
    public float FireRate = 0.5f;
    public float RearFireRate = 0.15f;
    public int HitScore = 2;
    /// <summary>
    /// Once the armour damage percent reaches this value, CheckDamagePercent starts the smoke
    /// particles.
    /// </summary>
    public float SmokeDamagePercent = 75;
    private CurtainRender _curtainRender;
    /// <summary>
    /// Below this speed Update turns the trails off. Only MoveToLocation turns them back on.
    /// </summary>
    private const float TrailEnableVelocityMagnitude = 60f;
    private GameObject _body;
    private GameObject _shadow;
    private GameWorld _gameWorld;
    private Rigidbody2D _rigidBody;
    private SentinelRender _sentinel;
    private SpriteRenderer _renderer;
    private Armour _armour;
    private ScoreHandler _scoreHandler;
    private TargetHandler _targetHandler;
    private SoundFxPlayer _soundPlayer;
    private EnemyGauge _enemyGauge;
    private _2dxFX_Color _colourMask;
    private GameplayManager _gameplayManager;
    private GameCamera _gameCamera;
    private PoolBuilder _frontLazerPool;
    private PoolBuilder _rearLazerPool;
    private ParticleSystem _smoke;
    /// <summary>
    /// Holds the latest body rotation tween so that FireBeams can wait until the turn has finished.
    /// </summary>
    private Tweener _rotateTweener;
    /// <summary>
    /// The infinitely looping crawl built by ActivateVerticalCrawl. RemoveBeams must kill it, or
    /// the vertical movement keeps running after the beam state ends.
    /// </summary>
    private Sequence _BeamMoveSequence;
    /// <summary>
    /// The last random target from StartMove. The X value is reused when turning to face a fire
    /// direction.
    /// </summary>
    private float _destinationX, _destinationY;
    private MoveState _currentMoveState;
    private List<GameObject> _attachedBeams = new List<GameObject>();
    private bool _isBeamActive;
    private bool _allowRearFire;
    private bool _isExploding;
    /// <summary>
    /// Each timestamp holds a Time.time value, and 0 means unset. The properties below treat 0 as
    /// "ready" for rate limits but as "not started" for state durations.
    /// </summary>
    private float _LastFireTime;
    private float _LastRearFireTime;
    private float _LastFireStateTime;
    private float _LastMoveStateTime;
    private float _LastMoveTime;

    private bool HasLastFireTimeElapsed
    {
        get
        {
            // A zero stamp means no shot has been fired yet, so the first shot is immediate. With
            // FireRate 0.5 and a last shot at 10.0, a check at 10.4 is false and one at 10.6 is
            // true.
            if (_LastFireTime == 0) return true;
            if (Time.time - _LastFireTime > FireRate) return true;
            return false;
        }
    }
    private bool HasLastRearFireTimeElapsed
    {
        get
        {
            if (_LastRearFireTime == 0) return true;
            if (Time.time - _LastRearFireTime > RearFireRate) return true;
            return false;
        }
    }
    private bool HasLastFireStateTimeElapsed
    {
        get
        {
            // Firing and Beam share one stamp, and the duration depends on the current state.
            // Firing uses FireStateTimer (2 by default) and Beam uses BeamStateTimer (10).
            if (_LastFireStateTime == 0) return false;
            var checkTime = (_currentMoveState == MoveState.Firing) ? FireStateTimer : BeamStateTimer;
            if (Time.time - _LastFireStateTime > checkTime) return true;
            return false;
        }
    }
    private bool HasLastMoveStateTimeElapsed
    {
        get
        {
            if (_LastMoveStateTime == 0) return false;
            if (Time.time - _LastMoveStateTime > MoveStateTimer) return true;
            return false;
        }
    }
    private bool HasLastMoveTimeElapsed
    {
        get
        {
            // MoveStop resets the stamp to 0, which makes the next TrackPlayer tick re-aim at
            // once.
            if (_LastMoveTime == 0) return true;
            if (Time.time - _LastMoveTime > MoveTimer) return true;
            return false;
        }
    }
    private bool IsInDetectionRadius
    {
        get
        {
            if (_sentinel == null) return false;
            return (SpriteHelper.DistanceToLocation(transform, _sentinel.transform.position) < DetectionRadius);
        }
    }
    /// <summary>
    /// "Rear" depends on facing. A body Z angle in [90, 270) is the range where Fire shoots along
    /// -transform.right, so the rear is then +X. For example, at angle 180 with the enemy at x = 0
    /// and the sentinel at x = 50, this returns true when within DetectionRadius.
    /// </summary>
    private bool IsInRearDetectionRadius
    {
        get
        {
            if (_sentinel == null) return false;
            var validDetection = false;
            if (SpriteHelper.DistanceToLocation(transform, _sentinel.transform.position) < DetectionRadius)
            {
                var rotation = _body.transform.rotation.eulerAngles.z;
                if (rotation >= 90 && rotation < 270)
                {
                    validDetection = _sentinel.transform.position.x > transform.position.x;
                }
                else
                {
                    validDetection = _sentinel.transform.position.x < transform.position.x;
                }
            }

            return validDetection;
        }
    }
    public bool IsDestroyed
    {
        get { return _armour.destroyed; }
    }

    public bool IsInMotion
    {
        get
        {
            return _rigidBody.velocity.magnitude != 0 && !_isExploding;
        }
    }

    /// <summary>
    /// The isStopped/isPlaying checks keep repeated calls, such as one per hit, from restarting an
    /// effect that is already running.
    /// </summary>
    private void SetSmokeState(bool active)
    {
        if (_smoke == null) return;
        if (active)
        {
            if (_smoke.isStopped)
            {
                _smoke.Play();
            }
        }
        else
        {
            if (_smoke.isPlaying)
            {
                _smoke.Stop();
            }
        }
    }

    /// <summary>
    /// Caches everything else by lookup. Direct children are matched by exact name, and the
    /// renderer lookup below dereferences _body without a check, so a child named "Body" is
    /// required.
    /// </summary>
    private void Awake()
    {
        foreach (Transform child in transform)
        {
            if (child.name == "Body") _body = child.gameObject;
            if (child.name == "Shadow") _shadow = child.gameObject;
        }

        _gameWorld = FindObjectOfType<GameWorld>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _targetHandler = FindObjectOfType<TargetHandler>();
        _sentinel = FindObjectOfType<SentinelRender>();
        _rigidBody = GetComponent<Rigidbody2D>();
        _armour = GetComponent<Armour>();
        _enemyGauge = GetComponent<EnemyGauge>();
        _renderer = _body.GetComponent<SpriteRenderer>();
        _colourMask = _body.GetComponent<_2dxFX_Color>();
        var gameObj = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (gameObj != null) _gameplayManager = gameObj.GetComponent<GameplayManager>();

        // The two PoolBuilder components are told apart by the name of their pooled prefab. If
        // either is not found, the matching fire method returns early.
        var poolBuilders = GetComponents<PoolBuilder>();
        foreach (var pool in poolBuilders)
        {
            if (pool._poolabeGameObject.name == "FireStriped")
            {
                _frontLazerPool = pool;
            }
            if (pool._poolabeGameObject.name == "FireLong")
            {
                _rearLazerPool = pool;
            }
        }

        var curtainObject = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Curtains);
        if (curtainObject != null) _curtainRender = curtainObject.GetComponentInChildren<CurtainRender>();

        var cameraObject = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.MainCamera);
        if (cameraObject != null) _gameCamera = cameraObject.GetComponent<GameCamera>();

        _smoke = GetComponentInChildren<ParticleSystem>();
    }

    private void Start()
    {
        SetSmokeState(false);
        _isExploding = false;
    }

    /// <summary>
    /// The order matters. Bounds and velocity-based cleanup run before the state branch, so a stop
    /// in this frame takes effect before any firing or re-aim logic runs.
    /// </summary>
    void Update()
    {
        if (_isExploding) return;

                CheckWorldBounds();
                UpdateShadow();

                if (Mathf.Abs(_rigidBody.velocity.magnitude) < TrailEnableVelocityMagnitude)
        {
            TrailEnable(false);
        }

        // Halts all velocity while the sentinel is out of range. The state branch below still
        // runs.
        if (IsInDetectionRadius == false)
        {
            MoveStop();
        }

        if (_currentMoveState == MoveState.Firing)
        {
            if (HasLastFireTimeElapsed)
            {
                Fire();
            }
            // Rear fire requires _allowRearFire, which only ChooseFireState sets (at 30% damage or
            // more), and TrackPlayer clears it again.
            if (IsInRearDetectionRadius && _allowRearFire && HasLastRearFireTimeElapsed)
            {
                RearFire();
            }
            if (HasLastFireStateTimeElapsed)
            {
                SetNewMoveState(MoveState.TrackPlayer);
            }
        }
        else if (_currentMoveState == MoveState.Beam)
        {
            FireBeams();
            if (IsInRearDetectionRadius && _allowRearFire && HasLastRearFireTimeElapsed)
            {
                RearFire();
            }
            if (HasLastFireStateTimeElapsed)
            {
                // The beams and the crawl tween are removed before tracking resumes, so the
                // looping vertical movement does not fight the tracking velocity.
                RemoveBeams();
                SetNewMoveState(MoveState.TrackPlayer);
            }
         }
        else if (_currentMoveState == MoveState.TrackPlayer && HasLastMoveTimeElapsed)
        {
            StartMove();
            if (HasLastMoveStateTimeElapsed)
            {
                RotateToLocation(new Vector3(_destinationX, transform.position.y));
                ChooseFireState();
            }
        }
    }

    private void UpdateShadow()
    {
        if (_shadow == null) return;
        _shadow.transform.localRotation = _body.transform.localRotation;
    }

    private void ChooseFireState()
    {
        // The choice scales with damage. Below 15% it always picks Firing. From 15% up to 30%,
        // Random.Range(0,3) gives a one-in-three chance of Beam. At 30% or more the chance of Beam
        // is one in two, and rear fire is enabled.
        if (_armour.damagePercent < 15)
        {
            SetNewMoveState(MoveState.Firing);
        }
        else if (_armour.damagePercent < 30)
        {
            if (Random.Range(0,3) == 0)
            {
                SetNewMoveState(MoveState.Beam);
            }
            else
            {
                SetNewMoveState(MoveState.Firing);
            }
        }
        else
        {
            if (Random.Range(0, 2) == 0)
            {
                SetNewMoveState(MoveState.Beam);
            }
            else
            {
                SetNewMoveState(MoveState.Firing);
            }
            _allowRearFire = true;
        }
    }

    /// <summary>
    /// The target is offset up to 25 units on each axis from the sentinel, which keeps the approach
    /// path irregular.
    /// </summary>
    private void StartMove()
    {
        _destinationX = _sentinel.transform.position.x + Random.Range(-25f, 25f);
        _destinationY = _sentinel.transform.position.y + Random.Range(-25f, 25f);
        MoveToLocation(new Vector3(_destinationX, _destinationY, transform.position.z));
        RotateToLocation(new Vector3(_destinationX, _destinationY, 1));
    }

    /// <summary>
    /// Runs after Update's movement so the gauge follows the final position for the frame.
    /// </summary>
    private void LateUpdate()
    {
        if (_enemyGauge != null)
        {
            _enemyGauge.UpdatePosition(this.gameObject.transform.position);
        }
    }

    public void MoveIntoView()
    {
        SetNewMoveState(MoveState.MoveIntoView);
    }

    /// <summary>
    /// Only TrackPlayer, Firing and Beam stamp a timer. Entering TrackPlayer also clears
    /// _allowRearFire, so rear fire lasts only for the fire state chosen by ChooseFireState.
    /// </summary>
    private void SetNewMoveState(MoveState newState)
    {
        switch (newState)
        {
            case MoveState.Stationary:
                MoveStop();
                _currentMoveState = newState;
                break;
            case MoveState.MoveIntoView:
                MoveToCentreLine();
                _currentMoveState = newState;
                break;
            case MoveState.TrackPlayer:
                _LastMoveStateTime = Time.time;
                _currentMoveState = newState;
                _allowRearFire = false;
                break;
            case MoveState.Firing:
                _LastFireStateTime = Time.time;
                _currentMoveState = newState;
                break;
            case MoveState.Beam:
                _LastFireStateTime = Time.time;
                _currentMoveState = newState;
                break;
        }
    }

    /// <summary>
    /// Tweens to y = 0 over 4 seconds. Update's state branch has no MoveIntoView case, so nothing
    /// else moves the enemy until the completion callback switches to TrackPlayer.
    /// </summary>
    private void MoveToCentreLine()
    {
        transform.DOMoveY(0f, 4f).OnComplete(() => { SetNewMoveState(MoveState.TrackPlayer); });
    }

    /// <summary>
    /// Stops the enemy only when it is both outside a bound and still heading further out, so a
    /// velocity pointing back inside is left alone.
    /// </summary>
    private void CheckWorldBounds()
    {
        if (
            (transform.position.x < _gameWorld.minBounds.x && _rigidBody.velocity.x < 0) ||
             (transform.position.x > _gameWorld.maxBounds.x && _rigidBody.velocity.x > 0) ||
             (transform.position.y < _gameWorld.minBounds.y && _rigidBody.velocity.y < 0) ||
             (transform.position.y > _gameWorld.maxBounds.y && _rigidBody.velocity.y > 0)
            )
        {
            MoveStop();
        }
    }

    private void RotateToLocation(Vector3 toLocation)
    {
        if (_body != null)
        {
            _rotateTweener = SpriteHelper.RotateToLocationTween(_body.transform, toLocation, 0.5f);
        }
    }

    /// <summary>
    /// The speed is randomised between 70% and 130% of Speed. With Speed 250 that gives 175 to 325,
    /// applied along the normalised direction to the target.
    /// </summary>
    private void MoveToLocation(Vector3 toLocation)
    {
        TrailEnable(true);
        var velocity = Random.Range(Speed * 0.7f, Speed * 1.3f);
        var directionToMove = (toLocation - transform.position).normalized * velocity;
        _rigidBody.velocity = directionToMove;
        _LastMoveTime = Time.time;
    }

    /// <summary>
    /// The move stamp is cleared even when the enemy is already still, so HasLastMoveTimeElapsed
    /// reports true afterwards.
    /// </summary>
    private void MoveStop()
    {
        if (_rigidBody.velocity.magnitude != 0f)
        {
            TrailEnable(false);
            _rigidBody.velocity = new Vector3(0, 0, 0);
        }

        _LastMoveTime = 0;
    }

    private void TrailEnable(bool enabled)
    {
        // Toggles every trail renderer anywhere under the body, not only direct children.
        var trails = _body.GetComponentsInChildren<TrailRenderer>();
        if (trails != null)
        {
            for (int i = 0; i <= trails.GetUpperBound(0); i++)
            {
                trails[i].enabled = enabled;
            }
        }
    }

    /// <summary>
    /// Ignored once exploding. After a hit it updates smoke, the multiplier (in a boss battle),
    /// score, sound, flash and gauge, and then may spawn boss-run bonuses.
    /// </summary>
    private void OnTakeDamage()
    {
               if (_isExploding) return;

        CheckDamagePercent();
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
            PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(1);
        }
        if (_scoreHandler != null)
        {
            _scoreHandler.UpdateScore(HitScore, false);
        }
        _soundPlayer.Play("Thud");
        AnimateHitExplosion();
        StartCoroutine(AnimateHit(0.2f));
        if (_enemyGauge != null)
        {
            _enemyGauge.Display(_renderer.bounds, _armour.damagePercent);
        }

        // Bonuses drop at each whole ten percent of damage below 100. For example, 40% damage
        // gives valueLevel (int)(40 × 0.1) = 4.
        if (_gameplayManager.IsBossRunMode && _armour.damagePercent < 100 && _armour.damagePercent % 10 == 0)
        {
            GenerateBossRunBonus((int) (_armour.damagePercent * 0.1f));
        }
    }

    private void GenerateBossRunBonus(int valueLevel)
    {
        // The integer Random.Range excludes its maximum, so this spawns between 2 and 6 pickups.
        var randomAmount = Random.Range(2, 7);
        for (int i = 0; i < randomAmount; i++)
        {
            var gameObj = SpriteHelper.CreateGameObjectFromPrefabResource(HSGlobals.GameGlobals.PrefabPaths.PowerUps + "PowerUp-Bonus", transform.position);
            var powerUp = gameObj.GetComponent<PowerUp>();
            powerUp.BouncingPowerUp = true;
            powerUp.AllowCollectionDelay = 0.1f;
            powerUp.SetBossRunBouncingScore(valueLevel);
            powerUp.ApplyImpulse(500, 2000);
            powerUp.SetTimeout(7);
        }
        // A mega bonus is possible only at levels 6 to 9 (60% to 90% damage), with a one-in-three
        // chance.
        if (valueLevel > 5 && Random.Range(0,3) == 0)
        {
            GenerateMegaBonus();
        }
    }

    public void GenerateMegaBonus()
    {
        var gameObj = SpriteHelper.CreateGameObjectFromPrefabResource(HSGlobals.GameGlobals.PrefabPaths.PowerUps + "PowerUp-Mega-Bonus", transform.position);
        var powerUp = gameObj.GetComponent<PowerUp>();
        powerUp.BouncingPowerUp = true;
        powerUp.AllowCollectionDelay = 0.1f;
        powerUp.SetBouncingScore1000();
        powerUp.ApplyImpulse(500, 1000);
        powerUp.SetTimeout(10);
    }

    private void CheckDamagePercent()
    {
        if (_armour.damagePercent >= SmokeDamagePercent)
        {
            SetSmokeState(true);
        }
    }

    /// <summary>
    /// Setting _isExploding first makes repeated destroy calls, later hits and Update all return
    /// early while the explosion coroutine runs.
    /// </summary>
    private void OnDestroyed()
    {
        if (_isExploding) return;
        _isExploding = true;
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle && _targetHandler != null)
        {
            _targetHandler.TargetDestroyed();
        }
        MoveStop();
        StartCoroutine(Explode());
        HSGlobals.GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.BlasteraxControl);
    }

    private void AnimateHitExplosion()
    {
        // Half of all hits show no hit explosion. The loop below breaks after its first pass, so
        // at most one explosion is created.
        var randomAmount = Random.Range(0, 2);
        if (randomAmount == 0) return;

        for (int i = 0; i < 4; i++)
        {
            GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.SingleRed, true, 1f);
            break;
        }
    }

    /// <summary>
    /// Briefly enables the colour mask as a hit flash, then disables it after animTime seconds.
    /// </summary>
    private IEnumerator AnimateHit(float animTime)
    {
        if (_colourMask == null)
        {
            yield break;
        }
        _colourMask.enabled = true;
        yield return new WaitForSeconds(animTime);
        _colourMask.enabled = false;
    }

    /// <summary>
    /// Staged death: burst effects and sound, a 0.75-second pause, then camera shake, vibration,
    /// half-speed time, and the main blast plus five random stars.
    /// </summary>
    private IEnumerator Explode()
    {
        _soundPlayer.Play("Eliminated");
        AnimateExpliosionSet(_renderer, 30);
        yield return new WaitForSeconds(0.75f);
        if (_gameCamera != null)
        {
            _gameCamera.Shake(15);
        }
        ControllerHelper.Base().VibrateStart(VibrateIntensity.Extreme);
        GameHelper.SetTimeScale(0.5f);
        ExplosionEffect explosionObject = Instantiate(DestroyedExplosionEffect);
        explosionObject.transform.position = this.transform.position;
        ExplosionCircleBlastAnimator animator = explosionObject.GetComponent<ExplosionCircleBlastAnimator>();
        animator.CircleColour = ColourHelper.RedColour;
        explosionObject.SetScale(3f);
        explosionObject.Animate();

        for (int i = 0; i < 5; i++)
        {
            // Each star lands at a random point inside the body renderer's bounds.
            var x = Random.Range(_body.transform.position.x - _renderer.bounds.extents.x, _body.transform.position.x + _renderer.bounds.extents.x);
            var y = Random.Range(_body.transform.position.y - _renderer.bounds.extents.y, _body.transform.position.y + _renderer.bounds.extents.y);
            var pos = new Vector3(x, y, _body.transform.position.z);
            var explosionStar = Instantiate(ExplosionStar4);
            explosionStar.transform.position = pos;
            var particles = explosionStar.GetComponent<ExplosionParticles>();
            if (particles != null)
            {
                particles.RunAnimation("ExplosionStar4ColourCycle");
            }
        }

        EnemyExplosion.Create(this.transform, EnemyExplosion.EnemyExplosionTypes.StarRed);
        _soundPlayer.Play("ExplosionBase");
        CreateExplosion2();
        Explodable explodable = null;
        if (_body != null)
        {
            explodable = _body.transform.GetComponent<Explodable>();
        }
        if (explodable != null)
        {
            explodable.explode(true, true);
        }
        // Unity defers Destroy until the end of the frame, so the gauge cleanup and the delayed
        // calls below still run.
        Destroy(this.gameObject);
        if (_enemyGauge != null)
        {
            _enemyGauge.Destroy();
        }
        // This call uses scaled time, so with the time scale at 0.5 the 0.5-second delay lasts
        // about one real second.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            Destroy(explosionObject.gameObject);
        }, false);
        // This call ignores the time scale, so normal speed returns after 1.5 real seconds despite
        // the slow motion.
        DOVirtual.DelayedCall(1.5f, () =>
        {
            GameHelper.SetTimeScale(1f);
        }, true);
    }

    /// <summary>
    /// Spawns loops explosions, each randomly one of three particle types, over the renderer.
    /// </summary>
    private void AnimateExpliosionSet(SpriteRenderer targetRenderer, int loops)
    {
        for (int i = 0; i < loops; i++)
        {
            var randomType = Random.Range(0, 3);
            switch (randomType)
            {
                case 0:
                    GroundExplosion.CreateExplosion(targetRenderer, GroundExplosion.ParticleAnimationType.Smoke3, true, 3f);
                    break;
                case 1:
                    GroundExplosion.CreateExplosion(targetRenderer, GroundExplosion.ParticleAnimationType.FireSmall, true, 3f);
                    break;
                case 2:
                    GroundExplosion.CreateExplosion(targetRenderer, GroundExplosion.ParticleAnimationType.HunterHit, true, 3f);
                    break;
            }
        }
    }

    private void CreateExplosion2()
    {
        ExplosionEffect explosionObject = Instantiate(DestroyedExplosionEffect2);
        explosionObject.transform.position = transform.position;
        explosionObject.SetScale(2f);
        explosionObject.Animate();
        _soundPlayer.Play("ExplosionBig");

        // The second blast is removed after 0.5 seconds, timed independently of the slowed time
        // scale.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            Destroy(explosionObject.gameObject);
        }, true);
    }

    /// <summary>
    /// Fires two front shots per call. The state and pool are checked first, and the stamp is set
    /// before pulling from the pool, so the rate limit applies even if a pool object comes back
    /// null.
    /// </summary>
    private void Fire()
    {
        if (_currentMoveState != MoveState.Firing) return;
        if (_frontLazerPool == null) return;
        if (_frontLazerPool._poolSize == 0) return;
        if (!_frontLazerPool.IsAnyAvailable) return;

        _LastFireTime = Time.time;

        for (int i = 0; i < 2; i++)
        {
            var lazer = _frontLazerPool.GetObjectFromPool();

            if (lazer != null)
            {
                var lazerController = lazer.GetComponent<EnemyFire>();

                if (lazerController != null)
                {
                    // The upper and lower guns are offset +23 and -22 in Y.
                    var yPos = (transform.position.y + ((i == 0) ? 23f : -22f));
                    var xPos = 0f;
                    Vector3 dir = new Vector3();

                    // When the body angle is in [90, 270) the shots spawn 25 units toward -X and
                    // travel along -transform.right. Otherwise they spawn 30 units toward +X and
                    // travel along transform.right.
                    if (_body.transform.eulerAngles.z >= 90f && _body.transform.eulerAngles.z < 270f)
                    {
                        xPos = transform.position.x - 25f;
                        dir = -transform.right;
                    }
                    else
                    {
                        xPos = transform.position.x + 30f;
                        dir = transform.right;

                    }
                    lazer.transform.position = new Vector3(xPos, yPos, 1f);
                    lazerController.Fire(dir);
                    _soundPlayer.Play("Lazer5");
                }
            }
        }
    }

    /// <summary>
    /// Update calls this every frame in Beam state, but the guards mean it runs once per beam
    /// phase. It also waits until the rotation tween is finished so the beams match the final
    /// facing.
    /// </summary>
    private void FireBeams()
    {
        if (_currentMoveState != MoveState.Beam) return;
        if (_isBeamActive) return;
        if (_rotateTweener != null && _rotateTweener.IsActive()) return;

        for (int i = 0; i < 2; i++)
        {
            var beam = CreateBeam();
            var yPos = (i == 0) ? 23f : -22f;
            var xPos = 0f;

            if (_body.transform.eulerAngles.z >= 90f && _body.transform.eulerAngles.z < 270f)
            {
                xPos = -18f;
                // The beams are children of this object, so a negative X scale mirrors them to
                // point toward -X.
                beam.transform.localScale = new Vector3(-1f, 1f);
            }
            else
            {
                xPos = 18f;
                beam.transform.localScale = new Vector3(1f, 1f);
            }

            beam.transform.localPosition = new Vector3(xPos, yPos, 1f);
            _attachedBeams.Add(beam);
        }
        ActivateVerticalCrawl();
        _isBeamActive = true;
    }

    private GameObject CreateBeam()
    {
        GameObject beam = Instantiate(BeamPrefab);
        beam.transform.SetParent(transform);
        beam.transform.localPosition = new Vector3(0f, 0f, 1f);

        return beam;
    }

    /// <summary>
    /// Each leg's time is derived so that one loop matches the beam phase. With BeamStateTimer 10,
    /// moveTime = (10 − 1.5) / 2 = 4.25, and the loop totals 4.25 + 0.5 + 4.25 + 0.5 + 0.5 = 10
    /// seconds.
    /// </summary>
    private void ActivateVerticalCrawl()
    {
        var postPause = 0.5f;
        var moveTime = (BeamStateTimer - (postPause * 3)) / 2;
        var startPos = transform.position;
        // The first leg heads to 70% of the bound on the opposite side of y = 0. For example, with
        // bounds ±200 and y = 50, it goes to −140, then to 140, then to 35 (0.7 × startPos.y).
        var topEndPos = (transform.position.y > 0) ? _gameWorld.minBounds.y * 0.7f : _gameWorld.maxBounds.y * 0.7f;
        var bottomEndPos = (transform.position.y > 0) ? _gameWorld.maxBounds.y * 0.7f : _gameWorld.minBounds.y * 0.7f;

        var seq = DOTween.Sequence();
        seq.Append(transform.DOMoveY(topEndPos, moveTime));
        seq.AppendInterval(postPause);
        seq.Append(transform.DOMoveY(bottomEndPos, moveTime));
        seq.AppendInterval(postPause);
        seq.Append(transform.DOMoveY(startPos.y * 0.7f, postPause));
        seq.SetEase(Ease.Linear);
        seq.SetLoops(-1);

        _BeamMoveSequence = seq;
    }

    /// <summary>
    /// Destroys every attached beam and kills the crawl tween, then clears the flag so FireBeams
    /// can act again in the next beam phase.
    /// </summary>
    private void RemoveBeams()
    {
        _attachedBeams.ForEach(beam =>
        {
            Destroy(beam);
        });
        _attachedBeams.Clear();

        if (_BeamMoveSequence != null)
        {
            _BeamMoveSequence.Kill();
        }

        _isBeamActive = false;
    }

    /// <summary>
    /// The mirror of Fire, with offsets of ±18 in Y. Shots go the opposite way to the facing (+X
    /// when the body angle is in [90, 270)). The caller in Update checks state, range and the allow
    /// flag.
    /// </summary>
    private void RearFire()
    {
        if (_rearLazerPool == null) return;
        if (_rearLazerPool._poolSize == 0) return;
        if (!_rearLazerPool.IsAnyAvailable) return;

        _LastRearFireTime = Time.time;

        for (int i = 0; i < 2; i++)
        {
            var lazer = _rearLazerPool.GetObjectFromPool();

            if (lazer != null)
            {
                var lazerController = lazer.GetComponent<EnemyFire>();

                if (lazerController != null)
                {
                    var yPos = (transform.position.y + ((i == 0) ? 18f : -18f));
                    var xPos = 0f;
                    Vector3 dir = new Vector3();
                    if (_body.transform.eulerAngles.z >= 90f && _body.transform.eulerAngles.z < 270f)
                    {
                        xPos = transform.position.x + 32f;
                        dir = transform.right;
                    }
                    else
                    {
                        xPos = transform.position.x - 20f;
                        dir = -transform.right;
                    }
                    lazer.transform.position = new Vector3(xPos, yPos, 1f);
                    lazerController.Fire(dir);
                    _soundPlayer.Play("Lazer6");
                }
            }
        }
    }

    /// <summary>
    /// Stationary is handled in SetNewMoveState, but nothing in Update branches on it.
    /// </summary>
    private enum MoveState
    {
        Stationary,
        MoveIntoView,
        TrackPlayer,
        Firing,
        Beam
    }
}
