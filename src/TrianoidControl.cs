/*
 * Drives one DOTween-animated enemy: a call to MoveIntoView slides it to the vertical centre line,
 * then it enters a tracking state in which separate X and Y tween loops keep choosing random
 * targets inside the GameWorld bounds. While tracking, Update turns the body and shadow toward the
 * current destination and fires front lasers, and once damage reaches 50%, rear lasers, each gated
 * by its own cooldown and facing check. _destinationX and _destinationY are shared: the move
 * methods and the X wait coroutine write them, and rotation and both fire methods read them.
 * OnTakeDamage and OnDestroyed are entry points called from outside; the latter sets _isExploding,
 * stops movement and runs the timed explosion sequence that ends in Destroy.
 */
using System.Collections;
using HSGlobals;
using UnityEngine;
using DG.Tweening;

public class TrianoidControl : MonoBehaviour
{
    public float MinXMoveDuration = 3f;
    public float MaxXMoveDuration = 8f;
    /// <summary>
    /// Minimum absolute X of a chosen target, not the length of the move: targets closer to x = 0
    /// than this are pushed out to it.
    /// </summary>
    public float MinXMoveDistance = 200f;
    public float MinYMoveDuration = 3f;
    public float MaxYMoveDuration = 10f;
    /// <summary>
    /// Same rule as MinXMoveDistance, applied to the Y target.
    /// </summary>
    public float MinYMoveDistance = 20f;
    /// <summary>
    /// Seconds that must pass after a front volley before the next one, measured against Time.time.
    /// </summary>
    public float FireRate = 0.5f;
    public float RearFireRate = 0.15f;
    /// <summary>
    /// One radius shared by the front and rear detection checks; only the facing cones differ.
    /// </summary>
    public float DetectionRadius = 175f;
    public int HitScore = 3;
    public ExplosionEffect DestroyedExplosionEffect;
    public GameObject ExplosionStar4;

    GameObject _body;
    GameObject _shadow;
    GameWorld _gameWorld;
    Rigidbody2D _rigidBody;
    SentinelRender _sentinel;
    SpriteRenderer _renderer;
    Armour _armour;
    ScoreHandler _scoreHandler;
    TargetHandler _targetHandler;
    SoundFxPlayer _soundPlayer;
    EnemyGauge _enemyGauge;
    GameplayManager _gameplayManager;
    _2dxFX_Color _colourMask;

    PoolBuilder _frontLazerPool;
    PoolBuilder _rearLazerPool;
    ParticleSystem _smoke;

    bool _isExploding;

    /// <summary>
    /// Aim point for rotation and lasers. X holds the tween target while moving and the
    /// SentinelRender X during the pause between X moves.
    /// </summary>
    float _destinationX;
    float _destinationY;

    Tweener _moveX;
    Tweener _moveY;

    /// <summary>
    /// Defaults to Stationary, the first enum value, so Update neither aims nor fires until
    /// MoveIntoView has run and its tween has finished.
    /// </summary>
    MoveState _currentMoveState;

    /// <summary>
    /// Zero means never fired, which the cooldown properties treat as elapsed so the first shot is
    /// not delayed.
    /// </summary>
    float _LastFireTime;
    float _LastRearFireTime;

    bool HasLastFireTimeElapsed
    {
        get
        {
            if (_LastFireTime==0f) return true;
            if (Time.time - _LastFireTime > FireRate) return true;
            return false;
        }
    }

    bool HasLastRearFireTimeElapsed
    {
        get
        {
            if (_LastRearFireTime == 0f) return true;
            if (Time.time - _LastRearFireTime > RearFireRate) return true;
            return false;
        }
    }


    /// <summary>
    /// True only when the SentinelRender is within DetectionRadius and in front: with body rotation
    /// within 20° of 0 it must lie at lower X, within 20° of 180 at higher X; any other angle gives
    /// false. Example: rotation 350, renderer x 150, sentinel x 100 gives true.
    /// </summary>
    bool IsInDetectionRadius
    {
        get
        {
            if (_renderer==null || _sentinel==null) return false;

            bool isInRadius = false;

            if (_renderer.transform.DistanceToLocation(_sentinel.transform.position) < DetectionRadius)
            {
                float rotation = _body.transform.rotation.eulerAngles.z;

                if ( (rotation >= 0 && rotation <= 20) || (rotation >= 340 && rotation <= 360) )
                {
                    isInRadius = (_sentinel.transform.position.x < _renderer.transform.position.x);
                }

                if (rotation >= 160 && rotation <= 200)
                {
                    isInRadius = (_sentinel.transform.position.x > _renderer.transform.position.x);
                }
            }

            return isInRadius;
        }
    }

    /// <summary>
    /// Rear counterpart of IsInDetectionRadius with wider 45° cones and the sides swapped: near 0°
    /// the target must be at higher X, near 180° at lower X.
    /// </summary>
    bool IsInRearDetectionRadius
    {
        get
        {
            if (_renderer == null || _sentinel == null) return false;

            bool isInRadius = false;

            if (_renderer.transform.DistanceToLocation(_sentinel.transform.position) < DetectionRadius)
            {
                float rotation = _body.transform.rotation.eulerAngles.z;

                if ((rotation >= 0 && rotation <= 45) || (rotation >= 315 && rotation <= 360))
                {
                    isInRadius = (_sentinel.transform.position.x > _renderer.transform.position.x);
                }

                if (rotation >= 135 && rotation <= 225)
                {
                    isInRadius = (_sentinel.transform.position.x < _renderer.transform.position.x);
                }
            }

            return isInRadius;
        }
    }

    public bool IsDestroyed
    {
        get
        {
            return _armour.destroyed;
        }
    }

    /// <summary>
    /// Checks the particle state first so repeated calls from every hit do not restart a running
    /// smoke effect.
    /// </summary>
    void SetSmokeState(bool active)
    {
        if (_smoke == null) return;

        if (active)
        {
            if (_smoke.isStopped)
                _smoke.Play();
        }
        else
        {
            if (_smoke.isPlaying)
                _smoke.Stop();
        }
    }

    /// <summary>
    /// A child named exactly "Body" must exist, since _body is dereferenced here for the renderer
    /// and colour mask; "Shadow" is optional and only null-checked later.
    /// </summary>
    void Awake()
    {
        //find body and shadow components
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

        // Pools are told apart by the name of their pooled prefab; a pool that matches neither
        // name leaves its field null, and the matching fire method then returns early.
        PoolBuilder[] poolBuilders = GetComponents<PoolBuilder>();
        foreach (PoolBuilder pool in poolBuilders)
        {
            if (pool._poolabeGameObject.name == "FireLong") _frontLazerPool = pool;
            if (pool._poolabeGameObject.name == "EnemyFireCurve") _rearLazerPool = pool;
        }

        GameObject gameContainer = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (gameContainer!=null)
        {
            _gameplayManager = gameContainer.GetComponent<GameplayManager>();
        }

        // The first ParticleSystem found on this object or its children becomes the smoke effect.
        _smoke = GetComponentInChildren<ParticleSystem>();
    }

    void Start()
    {
        SetSmokeState(false);
        _isExploding = false;
    }

    void Update()
    {
        // Skips all aiming and firing while the game is paused through timeScale.
        if (Time.timeScale == 0f)
            return;

        if (_isExploding)
            return;

        // Only the tracking state aims and fires, so nothing shoots during the slide into view or
        // after the move stops.
        if (_currentMoveState == MoveState.TrackPlayer)
        {
            RotateToLocation(new Vector3(_destinationX, _destinationY));

            if (IsInDetectionRadius && HasLastFireTimeElapsed)
            {
                Fire();
            }

            // Rear fire unlocks once damagePercent reaches Phase2 (50) and then runs on its own
            // shorter cooldown, independent of the front guns.
            if (IsInRearDetectionRadius && _armour.damagePercent >= (float)DamageLevelPercentTrigger.Phase2 && HasLastRearFireTimeElapsed)
            {
                RearFire();
            }
        }
    }

    /// <summary>
    /// Runs after the frame's tweens and Update so the gauge follows the final position of the
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        if (_enemyGauge != null)
        {
            _enemyGauge.UpdatePosition(gameObject.transform.position);
        }
    }

    /// <summary>
    /// Smoke is switched on at 75% damage; nothing in this class switches it off again.
    /// </summary>
    void CheckDamagePercent()
    {
        if (_armour.damagePercent >= (float)DamageLevelPercentTrigger.Critical)
        {
            SetSmokeState(true);
        }
    }

    public void MoveIntoView()
    {
        SetNewMoveState(MoveState.MoveIntoView);
    }

    /// <summary>
    /// Entering TrackPlayer starts two independent loops, one per axis, which keep running until
    /// MoveStop kills their tweens.
    /// </summary>
    void SetNewMoveState(MoveState newState)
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
                SetNewDirectionX();
                SetNewDirectionY();
                _currentMoveState = newState;
                break;
        }
    }

    /// <summary>
    /// Only Y is tweened here, to 0 over 4 s; tracking begins in the completion callback.
    /// </summary>
    void MoveToCentreLine()
    {
        transform.DOMoveY(0f, 4f).OnComplete(() =>
        {
            SetNewMoveState(MoveState.TrackPlayer);
        }
        );
    }

    /// <summary>
    /// Stops both tweens when the object is past a world edge and still moving outward along that
    /// axis.
    /// </summary>
    void CheckWorldBounds()
    {
        if (transform.position.x < _gameWorld.minBounds.x && _rigidBody.velocity.x < 0 ||
            transform.position.x > _gameWorld.maxBounds.x && _rigidBody.velocity.x > 0 ||
            transform.position.y < _gameWorld.minBounds.y && _rigidBody.velocity.y < 0 ||
            transform.position.y > _gameWorld.maxBounds.y && _rigidBody.velocity.y > 0)
        {
            MoveStop();
        }
    }

    /// <summary>
    /// In the right quarter it heads left, in the left quarter it heads right, otherwise it picks
    /// at random. The target lies up to 70% of the way to that side's bound, and the duration is
    /// scaled by the share of world width travelled. Example: bounds ±500, width 1000, x = -300
    /// heads right; random 100 is clamped to 200; base 6 s × 500/1000 = 3 s.
    /// </summary>
    void SetNewDirectionX()
    {
        float moveDuration = UnityEngine.Random.Range(MinXMoveDuration, MaxXMoveDuration); //set default move time

        GameGlobals.HorizontalDirection directionModifier = GameGlobals.HorizontalDirection.Left;

        if (transform.position.x >= _gameWorld.maxBounds.x * 0.25f)
        {
            directionModifier = GameGlobals.HorizontalDirection.Left;
        }
        else if (transform.position.x <= -(Mathf.Abs(_gameWorld.minBounds.x) * 0.25f))
        {
            directionModifier = GameGlobals.HorizontalDirection.Right;
        }
        else
        {
            // The integer overload of Random.Range excludes the upper bound, so this yields 0 or 1
            // with equal chance.
            directionModifier = (UnityEngine.Random.Range(0, 2) == 0 ? GameGlobals.HorizontalDirection.Left : GameGlobals.HorizontalDirection.Right);
        }

        //Check the bounds and scale down move duation
        float xLocation = 0f;
        if (directionModifier == GameGlobals.HorizontalDirection.Right)
        {
            xLocation = UnityEngine.Random.Range(0f, _gameWorld.maxBounds.x * 0.7f);
            if (xLocation < MinXMoveDistance) xLocation = MinXMoveDistance;

            moveDuration = moveDuration * (Mathf.Abs(xLocation - transform.position.x) / _gameWorld.width);
        }
        else
        {
            xLocation = UnityEngine.Random.Range(0f, Mathf.Abs(_gameWorld.minBounds.x) * 0.7f);
            if (xLocation< MinXMoveDistance) xLocation = MinXMoveDistance;
            // Left-side targets are chosen as a positive magnitude and negated here.
            xLocation = -xLocation;

            moveDuration = moveDuration * (Mathf.Abs(transform.position.x - xLocation) / _gameWorld.width);
        }

        MoveToLocationX(xLocation, moveDuration);
    }

    /// <summary>
    /// Same scheme as the X move, but targets may reach the full Y bound and duration is scaled by
    /// VerticalBounds*2. Example: bounds ±100, y = 50 heads down; random 10 is clamped to 20 and
    /// becomes -20; base 8 s × 70/200 = 2.8 s.
    /// </summary>
    void SetNewDirectionY()
    {
        float moveDuration = UnityEngine.Random.Range(MinYMoveDuration, MaxYMoveDuration); //set default move time

        GameGlobals.VerticalDirection directionModifier = GameGlobals.VerticalDirection.Down;

        if (transform.position.y >= _gameWorld.maxBounds.y * 0.25f)
        {
            directionModifier = GameGlobals.VerticalDirection.Down;
        }
        else if (transform.position.y <= -(Mathf.Abs(_gameWorld.minBounds.y) * 0.25f))
        {
            directionModifier = GameGlobals.VerticalDirection.Up;
        }
        else
        {
            directionModifier = (UnityEngine.Random.Range(0, 2) == 0 ? GameGlobals.VerticalDirection.Down : GameGlobals.VerticalDirection.Up);
        }

        //Check the bounds and scale down move duation
        float yLocation = 0f;
        if (directionModifier == GameGlobals.VerticalDirection.Up)
        {
            yLocation = UnityEngine.Random.Range(0f, _gameWorld.maxBounds.y);
            if (yLocation < MinYMoveDistance) yLocation = MinYMoveDistance;

            moveDuration = moveDuration * (Mathf.Abs(yLocation - transform.position.y) / (_gameWorld.VerticalBounds*2));
        }
        else
        {
            yLocation = UnityEngine.Random.Range(0f, Mathf.Abs(_gameWorld.minBounds.y));
            if (yLocation < MinYMoveDistance) yLocation = MinYMoveDistance;
            yLocation = -yLocation;

            moveDuration = moveDuration * (Mathf.Abs(transform.position.y - yLocation) / (_gameWorld.VerticalBounds*2));
        }




        MoveToLocationY(yLocation, moveDuration);
    }

    /// <summary>
    /// The trail shows only while an X move is under way; WaitForNextXMove hides it again.
    /// </summary>
    void MoveToLocationX(float xLocation, float duration)
    {
        TrailEnable(true);
        _destinationX = xLocation;
        // When the X tween finishes it starts a wait coroutine, which picks the next X move, so
        // horizontal movement repeats while the boss tracks the player.
        _moveX = transform.DOMoveX(xLocation, duration).SetEase(Ease.InOutQuad).OnComplete(() => StartCoroutine(WaitForNextXMove()));
    }

    /// <summary>
    /// Pauses 3 s aimed at the SentinelRender X, then starts the next X move only if still
    /// tracking, so stopping during the pause ends the X loop.
    /// </summary>
    IEnumerator WaitForNextXMove()
    {
        TrailEnable(false);
        _destinationX = _sentinel.transform.position.x;
        yield return new WaitForSeconds(3f);
        if (_currentMoveState == MoveState.TrackPlayer) SetNewDirectionX();
    }

    /// <summary>
    /// Looks the trail up on every call, so a body without one is simply ignored.
    /// </summary>
    void TrailEnable(bool enabled)
    {
        TrailRenderer trail = _body.GetComponentInChildren<TrailRenderer>();
        if (trail != null) trail.enabled = enabled;
    }

    /// <summary>
    /// Unlike X, the Y loop has no pause: each finished linear tween immediately picks the next Y
    /// target.
    /// </summary>
    void MoveToLocationY(float yLocation, float duration)
    {
        _destinationY = yLocation;
        _moveY = transform.DOMoveY(yLocation, duration).SetEase(Ease.Linear).OnComplete(() => SetNewDirectionY());
    }

    /// <summary>
    /// DOTween's Kill does not run OnComplete by default, so killing these tweens also ends both
    /// move loops.
    /// </summary>
    void MoveStop()
    {
        if (_moveX!=null) _moveX.Kill();
        if (_moveY!=null) _moveY.Kill();
    }

    /// <summary>
    /// Called every tracking frame; body and shadow are turned toward the same point with identical
    /// settings so the shadow stays aligned.
    /// </summary>
    void RotateToLocation(Vector3 toLocation)
    {
        if (_body != null)
        {
            _body.transform.RotateToLocationTween(toLocation, 0.5f, 180f, RotateMode.Fast);
        }

        if (_shadow != null)
        {
            _shadow.transform.RotateToLocationTween(toLocation, 0.5f, 180f, RotateMode.Fast);
        }
    }

    /// <summary>
    /// Each hit may start smoke, adds a multiplier kill during a boss battle, adds HitScore, plays
    /// a sound, spawns random hit effects, flashes the sprite and refreshes the gauge. Ignored once
    /// exploding.
    /// </summary>
    void OnTakeDamage()
    {
        if (_isExploding) return;

        CheckDamagePercent();

        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
            PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(1);
        }

        if (_scoreHandler != null)
        {
            _scoreHandler.UpdateScore(HitScore, false);
        }

        _soundPlayer.Play("Thud");

        AnimateHitExplosion();

        StartCoroutine(AnimateHit(0.20f)); //start the hit flash animation

        if (_enemyGauge != null)
        {
            _enemyGauge.Display(_renderer.bounds, _armour.damagePercent);
        }

        //if is boss boss bonus run, generate some powerups for each 10%
        if (_gameplayManager.IsBossRunMode && _armour.damagePercent < 100 && _armour.damagePercent % 10 == 0)
        {
            GenerateBossRunBonus((int)(_armour.damagePercent * 0.1f));
        }
    }

    /// <summary>
    /// The integer Range(2, 7) yields 2 to 6 powerups, each sent bouncing with valueLevel as its
    /// score level and a 7 s timeout.
    /// </summary>
    void GenerateBossRunBonus(int valueLevel)
    {
        int numberOfPowerUps = UnityEngine.Random.Range(2, 7); //generate up to 6 powerups each time
        for (int i = 0; i < numberOfPowerUps; i++)
        {
            GameObject powerUpObject = SpriteHelper.CreateGameObjectFromPrefabResource(GameGlobals.PrefabPaths.PowerUps + "PowerUp-Bonus", transform.position);
            PowerUp powerup = powerUpObject.GetComponent<PowerUp>();

            powerup.BouncingPowerUp = true;
            powerup.AllowCollectionDelay = 0.1f;
            powerup.SetBossRunBouncingScore(valueLevel);
            powerup.ApplyImpulse(500f, 2000f);
            powerup.SetTimeout(7f);
        }

        // Levels 6 to 9, that is 60% to 90% damage, also get a one-in-three chance of a mega
        // bonus.
        if (valueLevel > 5 && UnityEngine.Random.Range(0, 3) == 0) //33% chance of mega bonus
        {
            GenerateMegaBonus();
        }
        
    }

    /// <summary>
    /// Spawns a single bouncing mega powerup with a fixed score setting and a longer 10 s timeout
    /// than the regular bonus.
    /// </summary>
    public void GenerateMegaBonus()
    {
        GameObject powerUpObject = SpriteHelper.CreateGameObjectFromPrefabResource(GameGlobals.PrefabPaths.PowerUps + "PowerUp-Mega-Bonus", transform.position);
        PowerUp powerup = powerUpObject.GetComponent<PowerUp>();

        powerup.BouncingPowerUp = true;
        powerup.AllowCollectionDelay = 0.1f;
        powerup.SetBouncingScore1000();
        powerup.ApplyImpulse(500f, 1000f);
        powerup.SetTimeout(10f);
        
    }


    /// <summary>
    /// _isExploding makes this run once and also makes OnTakeDamage and Update ignore later calls.
    /// </summary>
    void OnDestroyed()
    {
        if (_isExploding) return;

        _isExploding = true;

        //Score bonus
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle && _targetHandler != null)
        {
            _targetHandler.TargetDestroyed();
        }

        // Kills both move tweens and leaves the tracking state, so neither the tween callbacks nor a
        // pending wait between X moves start new moves during the death spin.
        SetNewMoveState(MoveState.Stationary);
        StartCoroutine(Explode());

        // Sent while the object still exists, so listeners get its final position.
        HSGlobals.GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.TrianoidControl);
    }


    /// <summary>
    /// Half of all hits show nothing; otherwise one or two effects, each chosen evenly from three
    /// particle types.
    /// </summary>
    void AnimateHitExplosion()
    {
        if (UnityEngine.Random.Range(0,2)==0)
            return;

        int numberToGenerate = UnityEngine.Random.Range(1, 3); //generate 1 or 2 explosions for effect
        for (int i = 0; i < numberToGenerate; i++)
        {
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
                    GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.HunterHit, true, 1f);
                    break;
                case 1:
                    GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.Fire, true, 1f);
                    break;
                case 2:
                    GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.Smoke2, true, 1f);
                    break;
            }
        }
    }


    /// <summary>
    /// Flashes the sprite by enabling the colour mask for animTime seconds, retrying the component
    /// lookup once after the end of the frame if Awake found none.
    /// </summary>
    IEnumerator AnimateHit(float animTime)
    {
        // The colour mask may not be ready on the first frame, so the flash waits one frame and
        // fetches it again before using it.
        if (_colourMask == null) //wait until end of frame if not found
        {
            yield return new WaitForEndOfFrame();
            _colourMask = _body.GetComponent<_2dxFX_Color>();
        }
        if (_colourMask == null)
        {
            yield break;
        }

        //Animate hit
        _colourMask.enabled = true;

        yield return new WaitForSeconds(animTime);

        _colourMask.enabled = false;
    }


    /// <summary>
    /// Spins the body twice for 0.25 s each, waits the 0.5 s total, then spawns the scaled green
    /// circle blast, three star bursts, the red star explosion and the body debris before
    /// destroying this object.
    /// </summary>
    IEnumerator Explode()
    {
        int loops = 2;
        float spinDuration = 0.25f;
        ExplodeSpin(loops, spinDuration);

        _soundPlayer.Play("Eliminated");

        yield return new WaitForSeconds(spinDuration * loops);

        ExplosionEffect explosionObject = Instantiate(DestroyedExplosionEffect);
        explosionObject.transform.position = this.transform.position;

        ExplosionCircleBlastAnimator animator = explosionObject.GetComponent<ExplosionCircleBlastAnimator>();
        animator.CircleColour = ColourHelper.GreenColour;

        explosionObject.SetScale(3f);
        explosionObject.Animate();

        for (int i = 0; i < 3; i++)
        {
            // Star bursts land at random points inside the sprite's bounding box around the body.
            float x = UnityEngine.Random.Range(_body.transform.position.x - _renderer.bounds.extents.x, _body.transform.position.x + _renderer.bounds.extents.x);
            float y = UnityEngine.Random.Range(_body.transform.position.y - _renderer.bounds.extents.y, _body.transform.position.y + _renderer.bounds.extents.y);
            Vector3 position = new Vector3(x, y,_body.transform.position.z);

            GameObject explodeObject = Instantiate(ExplosionStar4);
            explodeObject.transform.position = position;

            ExplosionParticles explodeParticles = explodeObject.GetComponent<ExplosionParticles>();
            if (explodeParticles != null)
            {
                explodeParticles.RunAnimation("ExplosionStar4ColourCycle");
            }
        }

        EnemyExplosion.Create(transform, EnemyExplosion.EnemyExplosionTypes.StarRed);
        _soundPlayer.Play("ExplosionBase");

        Explodable explodable = null;
        if (_body!=null)
        {
            explodable = _body.transform.GetComponent<Explodable>();
        }

        if (explodable != null)
        {
            explodable.explode(true, true);
        }

        // Destroy takes effect at the end of the frame, so the lines below still run in this pass.
        Destroy(gameObject);

        if (_enemyGauge != null)
        {
            _enemyGauge.Destroy();
        }

        // A DOTween delayed call is used because coroutines on this object stop once it is
        // destroyed; it removes the blast 0.5 s later.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            Destroy(explosionObject.gameObject);
        });
    }

    /// <summary>
    /// Each loop adds a further 360° in local space, so two loops give two full linear turns.
    /// </summary>
    void ExplodeSpin(int loops, float spinDuration)
    {
        _body.transform.DOLocalRotate(new Vector3(0f, 0f, 360f), spinDuration, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(loops);
    }


    /// <summary>
    /// Fires a two-shot volley from top and bottom nozzles at 75% of the half-height above and
    /// below centre, offset 85% of the half-width toward the SentinelRender side, both aimed along
    /// destination minus position. The cooldown restarts even if a pool fetch returns null.
    /// </summary>
    void Fire()
    {
        if (_frontLazerPool == null) return;
        if (_frontLazerPool._poolSize == 0) return;
        if (!_frontLazerPool.IsAnyAvailable) return; //exit if none has become availabel within timeout

        _LastFireTime = Time.time;

        //fire from top nozzle first then bottom nozzle
        for (int i = 0; i < 2; i++)
        {
            GameObject frontLazerGameObject = _frontLazerPool.GetObjectFromPool();

            if (frontLazerGameObject != null)
            {
                EnemyFire lazer = frontLazerGameObject.GetComponent<EnemyFire>();

                if (lazer != null)
                {
                    // Example: half-height 40 puts the nozzles 30 above and 30 below the centre.
                    float yInit = transform.position.y + (i == 0 ? _renderer.bounds.extents.y * 0.75f : -(_renderer.bounds.extents.y * 0.75f));
                    float xInit = transform.position.x + (_sentinel.transform.position.x < _body.transform.position.x ? -(_renderer.bounds.extents.x * 0.85f) : (_renderer.bounds.extents.x * 0.85f));
                    float zInit = transform.position.z;

                    Vector3 destination = new Vector3(_destinationX, _destinationY, 0f);
                    float radians = SpriteHelper.AngleToLocation(destination, transform.position);

                    Vector3 position = new Vector3(xInit, yInit, zInit) + SpriteHelper.RotateAroundSprite(_body.transform, new Vector3(xInit, yInit, zInit), radians);

                    frontLazerGameObject.transform.position = position;
                    frontLazerGameObject.transform.rotation = Quaternion.AngleAxis(radians * Mathf.Rad2Deg, Vector3.forward);

                    Vector3 moveDirection = (destination - transform.position);

                    lazer.Fire(moveDirection);

                    // Plays once per shot, so twice per full volley.
                    _soundPlayer.Play("Lazer5");
                }
            }
        }
    }

    /// <summary>
    /// Fires one shot from centre height, offset 50% of the half-width toward the SentinelRender
    /// side. Angle arguments and move direction are reversed compared with Fire, so it travels away
    /// from the destination.
    /// </summary>
    void RearFire()
    {
        if (_rearLazerPool == null) return;
        if (_rearLazerPool._poolSize == 0) return;
        if (!_rearLazerPool.IsAnyAvailable) return; //exit if none has become availabel within timeout

        _LastRearFireTime = Time.time;

        GameObject rearLazerGameObject = _rearLazerPool.GetObjectFromPool();

        if (rearLazerGameObject != null)
        {
            EnemyFire lazer = rearLazerGameObject.GetComponent<EnemyFire>();

            if (lazer != null)
            {
                float yInit = transform.position.y;
                float xInit = transform.position.x + (_sentinel.transform.position.x < _body.transform.position.x ? -(_renderer.bounds.extents.x * 0.50f) : (_renderer.bounds.extents.x * 0.50f));
                float zInit = transform.position.z;

                Vector3 destination = new Vector3(_destinationX, _destinationY, 0f);
                float radians = SpriteHelper.AngleToLocation(transform.position, destination);

                Vector3 position = new Vector3(xInit, yInit, zInit) + SpriteHelper.RotateAroundSprite(_body.transform, new Vector3(xInit, yInit, zInit), radians);

                rearLazerGameObject.transform.position = position;
                rearLazerGameObject.transform.rotation = Quaternion.AngleAxis(radians * Mathf.Rad2Deg, Vector3.forward);

                Vector3 moveDirection = (transform.position - destination);

                lazer.Fire(moveDirection);

                _soundPlayer.Play("Lazer6");
            }
        }
    }


    /// <summary>
    /// Only TrackPlayer enables aiming, firing and the movement loops; the other two states just
    /// stop or slide the object.
    /// </summary>
    enum MoveState
    {
        Stationary,
        MoveIntoView,
        TrackPlayer
    }

    /// <summary>
    /// Damage thresholds in percent, cast to float and compared with damagePercent: 50 unlocks rear
    /// fire and 75 starts smoke.
    /// </summary>
    enum DamageLevelPercentTrigger
    {
        Phase2=50,
        Critical=75
    }
}
