/*
 * Controls a stationary cannon that turns to face the player's sentinel and fires pooled lasers
 * horizontally while it is in range. Update handles facing and the fire-rate check, and Fire
 * records the time. AnimateFire sets the animator trigger and starts the delayed FireLazer
 * coroutine, which takes a laser from the pool. OnTakeDamage and OnDestroyed add score, sound,
 * gauge and explosion effects. Once the armour reports destroyed, Update stops facing and firing.
 */
using DG.Tweening;
using HSExtensions;
using HSGlobals;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

[SuppressMessage("ReSharper", "StringLiteralTypo")]
public class SingleCannon : BaseCannon, ICannon
{
    /// <summary>
    /// These parameter names are passed to the Animator and must match the controller's parameters.
    /// </summary>
    public static class AnimatorVars
    {
        public static string Hit = "Hit";
        public static string Fire = "Fire";
        public static string Destroyed = "Destroyed";
    }

    public float _fireRate = 0.25f;
    public int _hitScore = 1;
    public float _detectionRadius = 200f;
    public bool _lockDirection;
    public GameObject _destroyedExplosionPrefab;

    private Animator _animator;
    private SpriteRenderer _spriteRenderer;
    /// <summary>
    /// Renderer of the parent object, when there is one; it sizes the damage gauge and the area the
    /// destruction explosions cover.
    /// </summary>
    private SpriteRenderer _parentRenderer;
    private SentinelRender _sentinel;
    private SoundFxPlayer _soundPlayer;
    private Armour _armour;
    private EnemyGauge _enemyGauge;
    private ScoreHandler _scoreHandler;
    private PoolBuilder _lazerPool;
    private _2dxFX_Color _colourMask;

    /// <summary>
    /// Time.time of the last Fire call; 0 means the cannon has not fired yet.
    /// </summary>
    private float _LastFireTime;

    private bool HasLastFireTimeElapsed
    {
        get
        {
            // Example: with _fireRate 0.25 and a last shot at 10.0, a check at 10.2 gives false
            // and a check at 10.3 gives true.
            if (_LastFireTime == 0)
            {
                return true;
            }

            return (Time.time - _LastFireTime) > _fireRate;
        }
    }

    /// <summary>
    /// The distance from this sprite to the sentinel must be under _detectionRadius, 200 units by
    /// default.
    /// </summary>
    private bool IsInDetectionRadius =>
        SpriteHelper.DistanceToLocation(_spriteRenderer.transform, _sentinel.transform.position) < _detectionRadius;

    public bool IsDestroyed => _armour.destroyed;

    protected override void Awake()
    {
        base.Awake();

        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _armour = GetComponent<Armour>();
        _enemyGauge = GetComponent<EnemyGauge>();
        _animator = GetComponent<Animator>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _sentinel = FindObjectOfType<SentinelRender>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _lazerPool = GetComponent<PoolBuilder>();
        _colourMask = GetComponent<_2dxFX_Color>();

        if (transform.parent != null)
        {
            _parentRenderer = transform.parent.GetComponent<SpriteRenderer>();
        }
    }

    private void Update()
    {
        if (_sentinel == null)
        {
            return;
        }

        if (!_armour.destroyed)
        {
            if (!_lockDirection)
            {
                // flipX true faces right, toward a sentinel with larger x; FireLazer uses the same
                // convention to pick the spawn side and direction.
                if (_sentinel.transform.position.x > transform.position.x)
                {
                    if (!_spriteRenderer.flipX)
                    {
                        _spriteRenderer.flipX = true;
                    }
                }
                else
                {
                    if (_spriteRenderer.flipX)
                    {
                        _spriteRenderer.flipX = false;
                    }
                }
            }

            if (HasLastFireTimeElapsed && IsInDetectionRadius)
            {
                Fire();
            }
        }
    }

    private void LateUpdate()
    {
        if (_enemyGauge != null)
        {
            _enemyGauge.UpdatePosition(gameObject.transform.position);
        }
    }

    private void OnTakeDamage()
    {
        // Every damage hit adds one to the current player's multiplier and awards _hitScore.
        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(1);

        if (_scoreHandler != null)
        {
            _scoreHandler.UpdateScore(_hitScore, false);
        }

        _soundPlayer.Play("Thud", 0f);
        StartCoroutine(AnimateHit(0.2f));

        if (_enemyGauge != null && _parentRenderer != null)
        {
            // The gauge appears over the parent's bounds with the armour's damage percentage, and
            // only when both the gauge and the parent renderer exist.
            _enemyGauge.Display(_parentRenderer.bounds, _armour.damagePercent);
        }
    }

    private void OnDestroyed()
    {
        _animator.SetBool(AnimatorVars.Destroyed, true);
        _soundPlayer.Play("Explosion3", 0f);

        // Destruction maxes the multiplier, spawns a power-up burst and explosions, then announces
        // the kill as a ground cannon.
        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentMultiplier.SetMax();
        GeneratePowerUpBurst();
        AnimateDestroyed();

        GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.GroundCannon);
    }

    private IEnumerator AnimateHit(float animTime)
    {
        // Without the colour component the hit flash is skipped; otherwise the mask shows for
        // animTime seconds.
        if (_colourMask == null)
        {
            yield break;
        }

        _colourMask.enabled = true;

        yield return new WaitForSeconds(animTime);

        _colourMask.enabled = false;
    }

    private void AnimateDestroyed()
    {
        // The explosions cover the parent sprite when there is one, else this sprite.
        var renderer = _parentRenderer ?? _spriteRenderer;

        for (var i = 0; i < 3; i++)
        {
            // Three explosions land at random points inside the renderer's bounds; with a centre x
            // of 50 and an extent of 10, x falls between 40 and 60.
            var explosionX = Random.Range(renderer.transform.position.x - renderer.bounds.extents.x,
                renderer.transform.position.x + renderer.bounds.extents.x);

            var explosionY = Random.Range(renderer.transform.position.y - renderer.bounds.extents.y,
                renderer.transform.position.y + renderer.bounds.extents.y);

            var explosionPosition = new Vector3(explosionX, explosionY, renderer.transform.position.z);

            var newExplosion = Instantiate(_destroyedExplosionPrefab);
            newExplosion.transform.position = explosionPosition;
            var particles = newExplosion.GetComponent<ExplosionParticles>();
            if (particles != null)
            {
                particles.RunAnimation("ExplosionStar4ColourCycle");
            }
        }

        if (_enemyGauge != null)
        {
            _enemyGauge.Destroy();
        }
    }

    private void Fire()
    {
        AnimateFire();
        // The time is recorded even when AnimateFire returns early for an empty pool, so the next
        // attempt still waits _fireRate.
        _LastFireTime = Time.time;
    }

    private void AnimateFire()
    {
        // Both pool checks happen before the trigger, so no fire animation plays when no laser can
        // be spawned.
        if (_lazerPool._poolSize == 0) return;
        if (!_lazerPool.IsAnyAvailable) return;

        _animator.SetTrigger(AnimatorVars.Fire);
        StartCoroutine(FireLazer(_sentinel.transform));
    }

    private IEnumerator FireLazer(Transform towardTransform)
    {
        // The 0.15 s delay lets the fire animation lead the shot; position and facing are read
        // after it.
        yield return new WaitForSeconds(0.15f);

        var lazer = _lazerPool.GetObjectFromPool();
        if (lazer != null)
        {
            var enemyFire = lazer.GetComponent<EnemyFire>();
            if (enemyFire != null)
            {
                var yLocation = transform.position.y;
                var xLocation = transform.position.x;
                var zLocation = transform.position.z;

                if (_spriteRenderer.flipX)
                {
                    // The laser starts 2 units beyond the sprite's edge on the facing side; with
                    // an x extent of 8 at x 100 facing right, it spawns at 110, then gets a unit
                    // direction along x.
                    xLocation += _spriteRenderer.bounds.extents.x + 2f;
                }
                else
                {
                    xLocation -= _spriteRenderer.bounds.extents.x + 2f;
                }

                var lazerInitialPosition = new Vector3(xLocation, yLocation, zLocation);

                lazer.transform.position = lazerInitialPosition;

                _soundPlayer.Play("Lazer4", 0f);

                Vector3 lazerTarget;
                if (_spriteRenderer.flipX)
                {
                    lazerTarget = new Vector3(1f, 0f);
                }
                else
                {
                    lazerTarget = new Vector3(-1f, 0f);
                }

                enemyFire.Fire(lazerTarget);
            }
        }
    }
}
