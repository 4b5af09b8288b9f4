/*
 * Controls a cannon that turns in 45-degree steps and, after each step, fires four pooled lasers
 * outward if the sentinel is in range. Spin is started from Start and chains itself through
 * delayed calls every _spinRate seconds. It schedules RotateActions for the end of each turn,
 * which goes through Fire and AnimateFire to the delayed FireLazer coroutine. FireLazer reads the
 * current angle to choose between an axis-aligned cross and a diagonal one. The damage and
 * destruction handlers add score, multiplier, gauge, flash and explosions, and once the armour is
 * destroyed the spin chain ends.
 */
using DG.Tweening;
using HSExtensions;
using HSGlobals;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

[SuppressMessage("ReSharper", "StringLiteralTypo")]
public class SpinCannon : BaseCannon, ICannon
{
    public static class AnimatorVars
    {
        public static string Hit = "Hit";
        public static string Fire = "Fire";
        public static string Destroyed = "Destroyed";
    }

    /// <summary>
    /// Seconds between the starts of successive 45-degree turns.
    /// </summary>
    public float _spinRate = 1f;
    public int _hitScore = 1;
    public float _detectionRadius = 200f;
    public GameObject _destroyedExplosionPrefab;

    private Animator _animator;
    private SpriteRenderer _spriteRenderer;
    private SpriteRenderer _parentRenderer;
    private SentinelRender _sentinel;
    private SoundFxPlayer _soundPlayer;
    private Armour _armour;
    private EnemyGauge _enemyGauge;
    private ScoreHandler _scoreHandler;
    private PoolBuilder _lazerPool;
    private _2dxFX_Color _colourMask;

    public bool IsDestroyed => _armour.destroyed;
    private bool IsInDetectionRadius => SpriteHelper.DistanceToLocation(_spriteRenderer.transform, _sentinel.transform.position) < _detectionRadius;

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

    private void Start()
    {
        Spin();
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
        // Each damage hit adds one to the current player's multiplier and awards _hitScore; the
        // gauge shows only when both the gauge and the parent renderer exist.
        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(1);

        if (_scoreHandler != null)
        {
            _scoreHandler.UpdateScore(_hitScore, false);
        }

        _soundPlayer.Play("Thud", 0f);
        StartCoroutine(AnimateHit(0.2f));

        if (_enemyGauge != null && _parentRenderer != null)
        {
            _enemyGauge.Display(_parentRenderer.bounds, _armour.damagePercent);
        }
    }

    private void OnDestroyed()
    {
        _animator.SetBool(AnimatorVars.Destroyed, true);
        _soundPlayer.Play("Explosion3", 0f);

        // Destruction maxes the multiplier, bursts power-ups, scatters explosions and announces a
        // ground-cannon kill.
        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentMultiplier.SetMax();
        GeneratePowerUpBurst();
        AnimateDestroyed();

        GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.GroundCannon);
    }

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

    private void AnimateDestroyed()
    {
        var renderer = _parentRenderer ?? _spriteRenderer;

        // Three explosions land at random points in the renderer's bounds, for example x between
        // 40 and 60 for a centre of 50 and an extent of 10.
        for (var i = 0; i < 3; i++)
        {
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

    private void Spin()
    {
        if (_sentinel == null)
        {
            return;
        }

        // Returning here ends the chain, since Spin is otherwise called only from Start and from
        // its own delayed call.
        if (_armour.destroyed)
        {
            return;
        }

        // Each turn adds 45 degrees around local z over 0.25 s; a blendable rotation adds to any
        // rotation still in progress rather than replacing it.
        transform.DOBlendableRotateBy(new Vector3(0, 0, 45), 0.25f, RotateMode.LocalAxisAdd);
        // RotateActions runs as the turn finishes, on a delay that ignores Time.timeScale, while
        // the next Spin uses the scaled _spinRate delay; SetLink kills both calls if the object is
        // destroyed.
        DOVirtual.DelayedCall(0.25f, RotateActions, true).SetLink(gameObject);
        DOVirtual.DelayedCall(_spinRate, Spin, false).SetLink(gameObject);
    }

    private void RotateActions()
    {
        // Firing needs the sentinel, intact armour and range; a turn taken out of range fires
        // nothing, but the spin continues.
        if (_sentinel == null || _armour.destroyed || !IsInDetectionRadius)
        {
            return;
        }

        Fire();
    }

    private void Fire()
    {
        AnimateFire();
    }

    private void AnimateFire()
    {
        // Pool availability is checked once for all four lasers; FireLazer skips any laser the
        // pool cannot supply.
        if (_lazerPool._poolSize == 0) return;
        if (!_lazerPool.IsAnyAvailable) return;

        _animator.SetTrigger(AnimatorVars.Fire);
        StartCoroutine(FireLazer(_sentinel.transform));
    }

    private IEnumerator FireLazer(Transform towardTransform)
    {
        yield return new WaitForSeconds(0.15f);

        for (var i = 0; i < 4; i++)
        {
            // The angle is read after the 0.15 s delay; with 45-degree steps from zero it is a
            // multiple of 90 on every other turn.
            var rotationZ = transform.rotation.eulerAngles.z;
            // Rounding absorbs float drift: 89.7 rounds to 90 and gives an axis-aligned cross,
            // while 135 leaves 45 and gives a diagonal cross.
            var isPoint = Mathf.Round(rotationZ) % 90 == 0;

            var lazer = _lazerPool.GetObjectFromPool();
            if (lazer != null)
            {
                var enemyFire = lazer.GetComponent<EnemyFire>();
                if (enemyFire != null)
                {
                    var yLocation = transform.position.y;
                    var xLocation = transform.position.x;
                    var zLocation = transform.position.z;
                    var lazerX = xLocation;
                    var lazerY = yLocation;
                    var lazerZ = zLocation;
                    // The horizontal half-width sets the spawn offset in every direction,
                    // including the vertical and diagonal ones.
                    var spinnerExtentX = _spriteRenderer.bounds.extents.x;
                    var lazerTarget = transform.position;
                    var spinnerAngleZ = 0f;

                    // The indices go left, up, right, down in the axis case and up-left, up-right,
                    // down-right, down-left in the diagonal case; with an extent of 8 at (0,0),
                    // case 1 spawns at (0,8) or at (4,4).
                    switch (i)
                    {
                        case 0:
                            if (isPoint)
                            {
                                lazerX = xLocation - spinnerExtentX;
                                lazerTarget = new Vector3(-10f, 0f);
                                spinnerAngleZ = 0f;
                            }
                            else
                            {
                                lazerX = xLocation - (spinnerExtentX * 0.5f);
                                lazerY = yLocation + (spinnerExtentX * 0.5f);
                                lazerTarget = new Vector3(-10f, 10f);
                                // Laser angles are 0 for horizontal, 90 for vertical, and 45 or
                                // 315 for the diagonals, with opposite directions sharing an
                                // angle; targets have components of 10.
                                spinnerAngleZ = 315f;
                            }

                            break;

                        case 1:
                            if (isPoint)
                            {
                                lazerY = yLocation + spinnerExtentX;
                                lazerTarget = new Vector3(0f, 10f);
                                spinnerAngleZ = 90f;
                            }
                            else
                            {
                                lazerX = xLocation + (spinnerExtentX * 0.5f);
                                lazerY = yLocation + (spinnerExtentX * 0.5f);
                                lazerTarget = new Vector3(10f, 10f);
                                spinnerAngleZ = 45f;
                            }
                            break;

                        case 2:
                            if (isPoint)
                            {
                                lazerX = xLocation + spinnerExtentX;
                                lazerTarget = new Vector3(10f, 0f);
                                spinnerAngleZ = 0f;
                            }
                            else
                            {
                                lazerX = xLocation + (spinnerExtentX * 0.5f);
                                lazerY = yLocation - (spinnerExtentX * 0.5f);
                                lazerTarget = new Vector3(10f, -10f);
                                spinnerAngleZ = 315f;
                            }
                            break;

                        case 3:
                            if (isPoint)
                            {
                                lazerY = yLocation - spinnerExtentX;
                                lazerTarget = new Vector3(0f, -10f);
                                spinnerAngleZ = 90f;
                            }
                            else
                            {
                                lazerX = xLocation - (spinnerExtentX * 0.5f);
                                lazerY = yLocation - (spinnerExtentX * 0.5f);
                                lazerTarget = new Vector3(-10f, -10f);
                                spinnerAngleZ = 45f;
                            }
                            break;
                    }

                    lazer.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, spinnerAngleZ));

                    var lazerInitialPosition = new Vector3(lazerX, lazerY, lazerZ);
                    lazer.transform.position = lazerInitialPosition;

                    // The sound plays once per laser, so up to four times a volley.
                    _soundPlayer.Play("Lazer4", 0f);

                    enemyFire.Fire(lazerTarget);
                }
            }
        }
    }
}
