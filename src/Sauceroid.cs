/*
 * Drives an enemy saucer that moves to random points inside the world bounds while the sentinel is
 * near. It reacts to armour damage with score, a shell-explosion stage and a smoke stage, and
 * finally explodes with twin beams. Awake caches scene objects and the Shell and Alienoid
 * children, and Start holds movement off for two seconds. FixedUpdate stops velocity that heads
 * past the bounds and, when the move timer lapses, either starts a delayed coroutine move or
 * halts. OnTakeDamage and OnDestroyed handle damage and destruction, while _allowMove and
 * _isExploding keep a move or an explosion from starting twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Sauceroid : MonoBehaviour
{
    #region Types

    /// <summary>
    /// Armour damageLevel values at which the saucer changes stage. At 15 the shell blows off, and
    /// from then on hits flash the alien instead of playing the hit animation; at 20 smoke starts.
    /// </summary>
    enum DamageLevelTrigger
    {
        ShellExplosion      = 15,
        Critical            = 20,
    }

    #endregion

    #region Private variables

    private ParticleSystem          _sauceroidSmoke;

    private GameWorld               _gameWorld;
    private Rigidbody2D             _rigidBody;
    private SpriteRenderer          _shellRenderer;
    private Animator                _animator;
    private SauceroidAnimation      _sauceroidAnimation;
    private GameplayManager         _gameplayManager;
    private ScoreHandler            _scoreHandler;
    private TargetHandler           _targetHandler;
    private GameObject              _alienoid;
    private SentinelRender          _sentinel;
    private Armour                  _armour;
    private EnemyGauge              _enemyGauge;
    private _2dxFX_Color            _colourMask;

    /// <summary>
    /// Cleared while a move coroutine is waiting so a second move cannot start; it is also false
    /// for the first two seconds after Start.
    /// </summary>
    private bool                    _allowMove;
    private bool                    _isExploding;
    private GameObject              _beamL;
    private GameObject              _beamR;

    /// <summary>
    /// Time.time of the last launched move; MoveStop resets it to zero, which
    /// HasLastMoveTimeElapsed treats as due at once.
    /// </summary>
    private float                   _LastMoveTime;

    #endregion

    #region Public variables

    public int      HitScore        = 5;
    public float    DetectionRadius = 250.0f;
    public float    Speed           = 150.0f;

    #endregion

    #region Private properties

    /// <summary>
    /// Draws a new random interval on each read; the value is stored in _moveRate after each move
    /// or stop, so the interval stays fixed until the next one.
    /// </summary>
    float MoveRate
    {
        get
        {
            return UnityEngine.Random.Range(0.35f, 0.7f);
        }
    }

    bool HasLastMoveTimeElapsed
    {
        get
        {
            if (_LastMoveTime == 0)
                return true;

            if (Time.time - _LastMoveTime > _moveRate)
                return true;

            return false;
        }
    }

    /// <summary>
    /// True when the sentinel is closer than DetectionRadius, with no facing test.
    /// </summary>
    bool IsInDetectionRadius
    {
        get
        {
            return SpriteHelper.DistanceToLocation(transform, _sentinel.transform.position) < DetectionRadius;
        }
    }

    /// <summary>
    /// The interval HasLastMoveTimeElapsed compares against; it starts at 0.25 and is replaced with
    /// a 0.35 to 0.7 draw after every move or stop.
    /// </summary>
    float _moveRate = 0.25f;

    /// <summary>
    /// False while a move coroutine is pending or while the saucer is exploding.
    /// </summary>
    public bool IsInMotion
    {
        get
        {
            if (_allowMove == false)
                return false;

                if (_isExploding)
                    return false;

            return true;
        }
    }

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Play or Stop is only called when the system is not already in the requested state, so
    /// repeated calls do not restart the particles.
    /// </summary>
    void SetSmokeState(bool active)
    {
        if (_sauceroidSmoke == null)
            return;

        if (active)
        {
            if (_sauceroidSmoke.isStopped)
                _sauceroidSmoke.Play();
        }
        else
        {
            if (_sauceroidSmoke.isPlaying)
                _sauceroidSmoke.Stop();
        }
    }

    private void Awake()
    {
        _sauceroidSmoke             = GetComponentInChildren<ParticleSystem>();

        _gameWorld                  = FindObjectOfType<GameWorld>();
        _scoreHandler               = FindObjectOfType<ScoreHandler>();
        _targetHandler              = FindObjectOfType<TargetHandler>();
        _rigidBody                  = GetComponent<Rigidbody2D>();
        _animator                   = GetComponent<Animator>();
        _armour                     = GetComponent<Armour>();
        _enemyGauge                 = GetComponent<EnemyGauge>();
        _sentinel                   = FindObjectOfType<SentinelRender>();
        _sauceroidAnimation         = GetComponent<SauceroidAnimation>();

        var gameGO                  = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (gameGO != null)
            _gameplayManager        = gameGO.GetComponent<GameplayManager>();

        // Children are matched by exact name; _colourMask is then read from the Alienoid child, so
        // that child must exist when Awake runs.
        foreach (Transform child in transform)
        {
            if (child.name == "Shell")
                _shellRenderer      = child.gameObject.GetComponent<SpriteRenderer>();

            if (child.name == "Alienoid")
                _alienoid           = child.gameObject;
        }

        _colourMask                 = _alienoid.GetComponent<_2dxFX_Color>();
    }

    void Start()
    {
        SetSmokeState(false);

        // The last argument runs the delayed call on unscaled time, so the two-second hold still
        // elapses while Time.timeScale is zero.
        DOVirtual.DelayedCall(2, () =>
        {
            _allowMove              = true;
        },
        true);
    }

    private void FixedUpdate()
    {
        // Runs before the movement gate, so a saucer drifting out of bounds is stopped even while
        // a move is pending.
        CheckWorldBounds();

        if (IsInMotion == false)
            return;

        if (_isExploding)
            return;

        // When the timer lapses, a saucer in range picks a new target and one out of range halts;
        // MoveStop zeroes _LastMoveTime so the next tick decides again at once.
        if (HasLastMoveTimeElapsed)
        {
            if (IsInDetectionRadius)
                MoveToLocation(GenerateNewMoveLocation());
            else
                MoveStop();
        }

        CheckWorldBounds();
    }

    private void LateUpdate()
    {
        if (_enemyGauge != null)
            _enemyGauge.UpdatePosition(gameObject.transform.position);
    }

    #endregion

    #region Movement

    /// <summary>
    /// X spans the whole world width. Y is drawn between 25% and 75% of either maxBounds.y or
    /// minBounds.y, chosen with even odds; e.g. maxBounds.y = 400 gives 100 to 300.
    /// </summary>
    Vector3 GenerateNewMoveLocation()
    {
        var locationX               = UnityEngine.Random.Range(_gameWorld.minBounds.x, _gameWorld.maxBounds.x);
        var locationY               = 0.0f;

        if (UnityEngine.Random.Range(0, 2) == 0)
            locationY               = UnityEngine.Random.Range(_gameWorld.maxBounds.y * 0.25f, _gameWorld.maxBounds.y * 0.75f);
        else
            locationY               = UnityEngine.Random.Range(_gameWorld.minBounds.y * 0.25f, _gameWorld.minBounds.y * 0.75f);

        return new Vector3(locationX, locationY, 0);
    }

    /// <summary>
    /// _allowMove is cleared before the coroutine starts, so the IsInMotion gate in FixedUpdate
    /// blocks further moves until the coroutine sets it again.
    /// </summary>
    void MoveToLocation(Vector3 toLocation)
    {
        if (_allowMove == false)
            return;

        _allowMove                    = false;
        StartCoroutine(StartMove(toLocation));
    }

    /// <summary>
    /// One time in five the saucer halts before the pause; otherwise drag 1.5 slows it gradually.
    /// After a 0.25 to 2 second wait it launches at 0.25x to 1.5x Speed (37.5 to 225 when Speed is
    /// 150), then restarts the move timer with a fresh interval.
    /// </summary>
    IEnumerator StartMove(Vector3 toLocation)
    {
        if (UnityEngine.Random.Range(0, 5) == 0)
        {
            MoveStop();
        }
        else
        {
            ApplyFriction(1.5f);
        }

        yield return new WaitForSeconds(UnityEngine.Random.Range(0.25f, 2.0f));

        var targetVector                    = (toLocation - transform.position).normalized * UnityEngine.Random.Range(Speed * 0.25f, Speed * 1.5f);
        _rigidBody.velocity                 = targetVector;

        _LastMoveTime                       = Time.time;

        _moveRate                           = MoveRate;
        _allowMove                          = true;
    }

    /// <summary>
    /// Zeroing _LastMoveTime makes the next check treat a move as due, so a stopped saucer chooses
    /// again straight away once motion is allowed.
    /// </summary>
    void MoveStop()
    {
        if (_rigidBody.velocity.magnitude != 0)
        {
            _rigidBody.velocity             = new Vector3(0, 0, 0);
        }

        _LastMoveTime                       = 0;
        _moveRate                           = MoveRate;
    }

    void ApplyFriction(float drag)
    {
        _rigidBody.drag                     = drag;
    }

    #endregion

    #region OnEvent

    /// <summary>
    /// Each hit adds HitScore and, during a boss battle, reports a destroyed target to the current
    /// player's multiplier. Below ShellExplosion damage the animator plays the hit; from that level
    /// on, the alien's colour mask flashes for 0.2 seconds.
    /// </summary>
    void OnTakeDamage()
    {
        if (_isExploding)
            return;

        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
            PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(1);

        if (_scoreHandler != null)
            _scoreHandler.UpdateScore(HitScore, false);

        if (_armour.damageLevel < (int)DamageLevelTrigger.ShellExplosion)
        {
            _animator.SetTrigger("SauceroidHit");
        }
        else
        {
            StartCoroutine(AnimateHit(0.2f));
        }

        if (_enemyGauge != null)
            _enemyGauge.Display(_shellRenderer.bounds, _armour.damagePercent);

        CheckDamageLevel();

        // In boss run mode a bonus burst drops whenever damagePercent lands exactly on a multiple
        // of 30 below 100. Thus 30, 60 and 90 give value levels 3, 6 and 9, and 0 also passes the
        // test, giving level 0.
        if (_gameplayManager.IsBossRunMode &&
            _armour.damagePercent < 100 &&
            _armour.damagePercent % 30 == 0)
        {
            GenerateBossRunBonus((int)(_armour.damagePercent * 0.1f));
        }
    }

    /// <summary>
    /// Spawns 2 to 5 bouncing bonus pickups, since the int upper bound of Range is exclusive, and
    /// each times out after 7 seconds. A value level above 5 also gives a one-in-three chance of a
    /// mega bonus.
    /// </summary>
    void GenerateBossRunBonus(int valueLevel)
    {
        var count                       = UnityEngine.Random.Range(2, 6);
        for (int i = 0; i < count; ++i)
        {
            var bonus                   = SpriteHelper.CreateGameObjectFromPrefabResource(HSGlobals.GameGlobals.PrefabPaths.PowerUps + "PowerUp-Bonus", transform.position);
            var powerUp                 = bonus.GetComponent<PowerUp>();
            powerUp.BouncingPowerUp     = true;
            powerUp.AllowCollectionDelay = 0.1f;
            powerUp.SetBossRunBouncingScore(valueLevel);
            powerUp.ApplyImpulse(500, 2000);
            powerUp.SetTimeout(7);
        }

        if (valueLevel > 5 && UnityEngine.Random.Range(0,3) == 0)
            GenerateMegaBonus();
    }

    public void GenerateMegaBonus()
    {
        var bonus                   = SpriteHelper.CreateGameObjectFromPrefabResource(HSGlobals.GameGlobals.PrefabPaths.PowerUps + "PowerUp-Mega-Bonus", transform.position);
        var powerUp                 = bonus.GetComponent<PowerUp>();

        powerUp.BouncingPowerUp     = true;
        powerUp.AllowCollectionDelay= 0.1f;
        powerUp.SetBouncingScore1000();
        powerUp.ApplyImpulse(500, 1000);
        powerUp.SetTimeout(10);
    }

    /// <summary>
    /// Setting _isExploding first makes this method and OnTakeDamage ignore any further calls while
    /// the explosion plays.
    /// </summary>
    void OnDestroyed()
    {
        if (_isExploding)
            return;

        _isExploding                = true;
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle && _targetHandler != null)
            _targetHandler.TargetDestroyed();

        MoveStop();
        ExplodeSauceroid();

        HSGlobals.GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.Sauceroid);
    }

    #endregion

    #region Animation and Explosions

    IEnumerator AnimateHit(float animTime)
    {
        // This waits one frame and fetches the mask again; with none the flash is skipped.
        if (_colourMask == null)
        {
            yield return new WaitForEndOfFrame();
            _colourMask = _alienoid.GetComponent<_2dxFX_Color>();
        }
        if (_colourMask == null)
            yield break;

        // The mask stays on for animTime seconds, giving a brief colour flash.
        _colourMask.enabled = true;
        yield return new WaitForSeconds(animTime);
        _colourMask.enabled = false;
    }

    /// <summary>
    /// Equality means each stage fires only on the hit that lands exactly on its level; a hit that
    /// jumps past 15 or 20 does not trigger it.
    /// </summary>
    void CheckDamageLevel()
    {
        if (_armour.damageLevel == (int)DamageLevelTrigger.ShellExplosion)
            _sauceroidAnimation.AnimateExplosionShell();
        else if(_armour.damageLevel == (int)DamageLevelTrigger.Critical)
            SetSmokeState(true);
    }

    /// <summary>
    /// Stops the spin and lights, then shrinks the saucer to 0.65 and grows it to 1.35 at 0.35
    /// seconds each. After 0.5 seconds on unscaled time it spawns the end explosion, destroys both
    /// beams and the object, and then destroys the gauge.
    /// </summary>
    void ExplodeSauceroid()
    {
        _sauceroidAnimation.StopAll();

        var seq                 = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.65f, 0.65f, 0.65f), 0.35f));
        seq.Append(transform.DOScale(new Vector3(1.35f, 1.35f, 1.35f), 0.35f));

        CreateBeam();

        DOVirtual.DelayedCall(0.5f, () =>
        {
            _sauceroidAnimation.AnimateExplosionEnd();
            Destroy(_beamL);
            Destroy(_beamR);
            Destroy(gameObject);
            _enemyGauge.Destroy();
        },
        true);
    }

    /// <summary>
    /// Two beams start at the alien's position, the right one flipped; both stretch to the camera
    /// width and a height of 1.5, then go back after 0.25 seconds on unscaled time.
    /// </summary>
    void CreateBeam()
    {
        _beamL                  = Instantiate(_sauceroidAnimation.ExplosionBeamPrefab);
        _beamR                  = Instantiate(_sauceroidAnimation.ExplosionBeamPrefab);

        _beamL.transform.position = _alienoid.transform.position;
        _beamR.transform.position = _alienoid.transform.position;
        _beamR.GetComponent<SpriteRenderer>().flipX = true;

        var animatorL           = _beamL.GetComponent<ExplosionBeamAnimator>();
        animatorL.BeamColour    = ColourHelper.RGBToUnity(ColourHelper.RedColour, 200);
        animatorL.ScaleXDuration = 0.25f;
        animatorL.ScaleYDuration = 0.2f;
        animatorL.ScaleXTo      = CameraHelper.SceneCameraBounds.size.x;
        animatorL.ScaleYTo      = 1.5f;

        var animatorR           = _beamR.GetComponent<ExplosionBeamAnimator>();
        animatorR.BeamColour    = ColourHelper.RGBToUnity(ColourHelper.RedColour, 200);
        animatorR.ScaleXDuration = 0.25f;
        animatorR.ScaleYDuration = 0.2f;
        animatorR.ScaleXTo      = CameraHelper.SceneCameraBounds.size.x;
        animatorR.ScaleYTo      = 1.5f;

        animatorL.Animate();
        animatorR.Animate();

        DOVirtual.DelayedCall(0.25f, () =>
        {
            animatorL.AnimateBack();
            animatorR.AnimateBack();
        },
        true);
    }

    #endregion

    /// <summary>
    /// X is checked against the full bounds, but Y only against 75% of them, the same band
    /// GenerateNewMoveLocation targets. Only a velocity component that points further out stops
    /// motion.
    /// </summary>
    void CheckWorldBounds()
    {
        if ((transform.position.x < _gameWorld.minBounds.x && _rigidBody.velocity.x < 0) ||
            (transform.position.x > _gameWorld.maxBounds.x && _rigidBody.velocity.x > 0) ||
            (transform.position.y < _gameWorld.minBounds.y * 0.75f && _rigidBody.velocity.y < 0) ||
            (transform.position.y > _gameWorld.maxBounds.y * 0.75f && _rigidBody.velocity.y > 0))
        {
            MoveStop();
        }
    }
}
