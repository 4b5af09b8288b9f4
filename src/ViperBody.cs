/*
 * Runs the exposed body of a viper: each frame it mirrors the body and its sibling shadow to the
 * parent ViperControl's direction and, when the sentinel is near and in front and the cooldown has
 * passed, fires two pooled lasers forward. Damage adds score, hit effects, a gauge update and, in
 * boss-run mode, bonus drops at each 10% damage step. On destruction it stops the parent's
 * movement, spawns layered explosions, destroys itself and tells ViperControl, which ends the
 * whole viper.
 */
using DG.Tweening;
using UnityEngine;

public class ViperBody : MonoBehaviour
{
    /// <summary>
    /// Spawned three times at random points over the sprite on destruction; its ExplosionParticles,
    /// if present, runs the star colour-cycle animation.
    /// </summary>
    public GameObject _destroyedExplosionPrefab;
    /// <summary>
    /// An instance is scaled by 2, animated, and removed 0.5 s later.
    /// </summary>
    public ExplosionEffect _destroyedExplosionEffect;
    /// <summary>
    /// Must carry an ExplosionCircleBlastAnimator, because CreateExplosion sets colour and scales
    /// through that component.
    /// </summary>
    public ExplosionEffect _explosionEffectPrefab;

    private SentinelRender _sentinel;
    private ViperControl _viperControl;
    private SpriteRenderer _spriteRenderer;
    private SpriteRenderer _shadowRenderer;
    private SoundFxPlayer _soundPlayer;
    private Armour _armour;
    private EnemyGauge _enemyGauge;
    private ScoreHandler _scoreHandler;
    private GameplayManager _gameplayManager;
    private _2dxFX_Color _colourMask;
    private PoolBuilder _lazerPool;

    /// <summary>
    /// Minimum seconds between volleys; each volley is two shots.
    /// </summary>
    public float _fireRate = 0.5f;
    public float _detectionRadius = 175f;
    public int _hitScore = 2;
    /// <summary>
    /// Time.time of the last volley; 0 means never fired, which HasLastFireTimeElapsed treats as
    /// ready.
    /// </summary>
    private float _LastFireTime;

    public static class AnimatorVars
    {
        public static string Destroyed = "Destroyed";
    }

    bool HasLastFireTimeElapsed
    {
        get
        {
            if (_LastFireTime == 0) return true;
            // A volley at Time.time 3.0 with _fireRate 0.5 blocks firing until Time.time passes
            // 3.5; the test is strict.
            if (Time.time - _LastFireTime > _fireRate) return true;

            return false;
        }
    }

    private bool IsInDetectionRadius
    {
        get
        {
            if (_spriteRenderer == null || _sentinel == null) return false;

            var isInDetectionDirection = false;
            if (SpriteHelper.DistanceToLocation(_spriteRenderer.transform, _sentinel.transform.position) < _detectionRadius)
            {
                // flipX set means the body faces left, so the sentinel must be to its left; at
                // equal x it never counts as in front.
                if (_spriteRenderer.flipX)
                {
                    isInDetectionDirection = _sentinel.transform.position.x < _spriteRenderer.transform.position.x;
                }
                else
                {
                    isInDetectionDirection = _sentinel.transform.position.x > _spriteRenderer.transform.position.x;
                }
            }

            return isInDetectionDirection;
        }
    }

    void Awake()
    {
        // Looked up once; if no SentinelRender exists now, IsInDetectionRadius stays false.
        _sentinel = FindObjectOfType<SentinelRender>();
        // The body must sit under a parent carrying ViperControl, which supplies the direction and
        // the movement.
        _viperControl = transform.parent.GetComponent<ViperControl>();
        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _armour = GetComponent<Armour>();
        _enemyGauge = GetComponent<EnemyGauge>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _colourMask = GetComponent<_2dxFX_Color>();
        _lazerPool = GetComponent<PoolBuilder>();
        _spriteRenderer = GetComponent<SpriteRenderer>();

        // The shadow is a sibling named BodyShadow; without it Update returns early, so the body
        // neither turns nor fires.
        var shadowRenderer = transform.parent.Find("BodyShadow");
        if (shadowRenderer != null) _shadowRenderer = shadowRenderer.GetComponent<SpriteRenderer>();

        // OnTakeDamage reads _gameplayManager directly, so a Game-tagged object with
        // GameplayManager must exist before damage arrives.
        var gameObj = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (gameObj != null) _gameplayManager = gameObj.GetComponent<GameplayManager>();
    }

    void Update()
    {
        if (_viperControl == null) return;

        if (_shadowRenderer == null) return;
        if (_spriteRenderer == null) return;

        // Flips only when the direction changes, keeping body and shadow in step; flipX then also
        // sets the firing side and the detection direction.
        if (_viperControl.CurrentDirection == HSGlobals.GameGlobals.HorizontalDirection.Left)
        {
            if (!_spriteRenderer.flipX)
            {
                _shadowRenderer.flipX = true;
                _spriteRenderer.flipX = true;
            }
        }
        else
        {
            if (_spriteRenderer.flipX)
            {
                _shadowRenderer.flipX = false;
                _spriteRenderer.flipX = false;
            }
        }

        // Fire can still skip the volley if the pool has nothing free.
        if (HasLastFireTimeElapsed && IsInDetectionRadius) Fire();
    }

    void LateUpdate()
    {
        // LateUpdate runs after every Update, so the gauge follows the body's final position for
        // the frame.
        if (_enemyGauge != null) _enemyGauge.UpdatePosition(gameObject.transform.position);
    }

    private void OnTakeDamage()
    {
        // During a boss battle every hit also counts toward the player's multiplier.
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
            PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(1);
        }

        if (_scoreHandler != null) _scoreHandler.UpdateScore(_hitScore);
        _soundPlayer.Play("Thud");
        AnimateHitExplosion();
        StartCoroutine(AnimateHit(0.2f));

        if (_enemyGauge != null) _enemyGauge.Display(_spriteRenderer.bounds, _armour.damagePercent);

        // Drops come at each 10% step below 100, including 0; e.g. damagePercent 70 gives
        // valueLevel 7, so levels run 0 to 9.
        if (_gameplayManager.IsBossRunMode && _armour.damagePercent < 100 && _armour.damagePercent % 10 == 0)
        {
            var valueLevel = (int)(_armour.damagePercent * 0.1f);
            GenerateBossRunBonus(valueLevel);
        }
    }

    private void GenerateBossRunBonus(int valueLevel)
    {
        // With int bounds Random.Range excludes the upper value, so 2 to 6 bonuses drop.
        var numberOfBonus = Random.Range(2, 7);
        for (var i = 0; i < numberOfBonus; i++)
        {
            var bonus = SpriteHelper.CreateGameObjectFromPrefabResource(
                HSGlobals.GameGlobals.PrefabPaths.PowerUps + "PowerUp-Bonus", transform.position);

            var powerUp = bonus.GetComponent<PowerUp>();
            // Each bonus bounces out, becomes collectable after 0.1 s and gets SetTimeout(7).
            powerUp.BouncingPowerUp = true;
            powerUp.AllowCollectionDelay = 0.1f;
            powerUp.SetBossRunBouncingScore(valueLevel);
            powerUp.ApplyImpulse(500, 2000);
            powerUp.SetTimeout(7);
        }

        var megaBonusOdds = 3;
        // Only levels above 5 can drop a mega bonus, with a one in megaBonusOdds chance (1 in 3).
        if (valueLevel > 5 && (Random.Range(0, megaBonusOdds) == 0))
        {
            GenerateMegaBonus();
        }
    }
    /// <summary>
    /// Public, so it can be triggered from outside; unlike normal bonuses it uses
    /// SetBouncingScore1000, a smaller impulse and SetTimeout(10).
    /// </summary>
    public void GenerateMegaBonus()
    {
        var bonus = SpriteHelper.CreateGameObjectFromPrefabResource(
            HSGlobals.GameGlobals.PrefabPaths.PowerUps + "PowerUp-Mega-Bonus", transform.position);

        var powerUp = bonus.GetComponent<PowerUp>();
        powerUp.BouncingPowerUp = true;
        powerUp.AllowCollectionDelay = 0.1f;
        powerUp.SetBouncingScore1000();
        powerUp.ApplyImpulse(500, 1000);
        powerUp.SetTimeout(10);
    }

    private void OnDestroyed()
    {
        // The event is sent after AnimateDestroyed, which is fine because Destroy is deferred, so
        // transform.position is still valid.
        _soundPlayer.Play("ExplosionLong");
        AnimateDestroyed();

        HSGlobals.GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.ViperBody);
    }

    System.Collections.IEnumerator AnimateHit(float animTime)
    {
        // With no colour mask this waits a frame and fetches it again; with none the flash is skipped.
        if (_colourMask == null)
        {
            yield return new WaitForEndOfFrame();
            _colourMask = GetComponent<_2dxFX_Color>();
        }
        if (_colourMask == null) yield break;
        // The mask shows for animTime seconds (0.2 from OnTakeDamage) as the hit flash;
        // overlapping hits each turn it off after their own wait.
        _colourMask.enabled = true;
        yield return new WaitForSeconds(animTime);
        _colourMask.enabled = false;
    }

    private void AnimateHitExplosion()
    {
        // Range(0, 2) yields 0 or 1, so half of hits show no effect; otherwise 1 or 2 effects
        // follow, each chosen from three types with equal odds.
        if (Random.Range(0, 2) == 0) return;

        var spriteRenderer = _spriteRenderer;
        var number = Random.Range(1, 3);
        for (var i = 0; i < number; i++)
        {
            var which = Random.Range(0, 3);
            switch (which)
            {
                case 0:
                    GroundExplosion.CreateExplosion(spriteRenderer, GroundExplosion.ParticleAnimationType.FireSmall);
                    break;
                case 1:
                    GroundExplosion.CreateExplosion(spriteRenderer, GroundExplosion.ParticleAnimationType.Smoke2);
                    break;
                case 2:
                    GroundExplosion.CreateExplosion(spriteRenderer, GroundExplosion.ParticleAnimationType.Smoke3);
                    break;
            }
        }
    }

    private void AnimateDestroyed()
    {
        if (_enemyGauge != null) _enemyGauge.Destroy();
        if (_shadowRenderer != null) Destroy(_shadowRenderer.gameObject);

        // Kills the parent's path tween so the viper stops where the body died.
        _viperControl.StopMove();

        CreateExplosion();
        // Destroy takes effect at the end of the frame, so the call below still runs with this
        // object intact.
        Destroy(gameObject);

        // ViperControl then deals the final armour hit, destroys the whole viper and, in a boss
        // battle, reports the target destroyed.
        if (_viperControl != null) _viperControl.ViperBodyDestroyed();
    }

    private void CreateExplosion()
    {
        var blast = Instantiate(_explosionEffectPrefab);
        blast.transform.position = transform.position;
        // The prefab's own settings are replaced: orange, growing from 0 to 1.5 on both axes over
        // 0.75 s.
        var animator = blast.GetComponent<ExplosionCircleBlastAnimator>();
        animator.CircleColour = ColourHelper.OrangeColour;
        animator.ScaleXDuration = 0.75f;
        animator.ScaleYDuration = 0.75f;
        animator.ScaleXFrom = 0;
        animator.ScaleYFrom = 0;
        animator.ScaleXTo = 1.5f;
        animator.ScaleYTo = 1.5f;
        animator.Animate();

        var boom = Instantiate(_destroyedExplosionEffect);
        boom.transform.position = transform.position;
        // SetScale(2) doubles the target scale on the beam or circle animators, or the transform
        // scale on a plain ExplosionEffect.
        boom.SetScale(2);
        boom.Animate();

        for (var i = 0; i < 3; i++)
        {
            // Points fall within the sprite's bounding box around the pivot; e.g. extents 20 × 10
            // give x within ±20 and y within ±10.
            var x = Random.Range(transform.position.x - _spriteRenderer.bounds.extents.x, transform.position.x + _spriteRenderer.bounds.extents.x);
            var y = Random.Range(transform.position.y - _spriteRenderer.bounds.extents.y, transform.position.y + _spriteRenderer.bounds.extents.y);
            var pos = new Vector3(x, y, transform.position.z);

            var explosion = Instantiate(_destroyedExplosionPrefab);
            explosion.transform.position = pos;
            var star = explosion.GetComponent<ExplosionParticles>();
            if (star != null) star.RunAnimation("ExplosionStar4ColourCycle");
        }
        _soundPlayer.Play("ExplosionTechno");

        // The delayed call is a standalone tween, so it still fires after this body is gone and
        // clears both effect objects.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            Destroy(blast.gameObject);
            Destroy(boom.gameObject);
        });
    }

    private void Fire()
    {
        if (_lazerPool == null) return;
        // An empty or exhausted pool skips the volley without setting _LastFireTime, so firing is
        // tried again next frame.
        if (_lazerPool._poolSize == 0) return;
        if (!_lazerPool.IsAnyAvailable) return;

        // Stamped before the shots, so a volley counts even if one shot finds no free object.
        _LastFireTime = Time.time;

        // Two shots leave from the facing edge of the sprite, 5 units above and below the pivot; a
        // shot with no pooled object or EnemyFire is skipped while the other still fires.
        for (var i = 0; i < 2; i++)
        {
            var lazer = _lazerPool.GetObjectFromPool();

            if (lazer != null)
            {
                var enemyFire = lazer.GetComponent<EnemyFire>();
                if (enemyFire != null)
                {
                    var y = i == 0 ? transform.position.y + 5 : transform.position.y - 5;
                    float x = transform.position.x;
                    var z = transform.position.z;
                    if (_spriteRenderer.flipX)
                    {
                        x -= _spriteRenderer.bounds.extents.x;
                    }
                    else
                    {
                        x += _spriteRenderer.bounds.extents.x;
                    }
                    var startPosition = new Vector3(x, y, z);

                    lazer.transform.position = startPosition;
                    _soundPlayer.Play("Lazer3");

                    // Shots fly horizontally toward the facing side, matching the side they spawn
                    // on.
                    var direction = new Vector3();
                    if (_spriteRenderer.flipX)
                    {
                        direction = new Vector3(-1, 0);
                    }
                    else
                    {
                        direction = new Vector3(1, 0);
                    }
                    enemyFire.Fire(direction);
                }
            }
        }
    }
}
