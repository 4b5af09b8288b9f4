/*
 * A fixed cannon that fires pooled lasers straight to the left whenever the player's
 * SentinelRender comes within _detectionRadius, at most once per _fireRate. Unlike DualCannon it
 * does not turn, ignores game state and mode, drops no pickups and can be stopped through
 * AllowFire. The hit and destroy handlers update score, sound, colour flash, effects and the enemy
 * gauge, all measured from its own sprite. Laser spawn is delayed 0.15 s after the Fire animation
 * trigger and placed just past the sprite's left edge.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
public class SideCannon : MonoBehaviour {

    public static class AnimatorVars
    {
        public static string Fire = "Fire";
        public static string Destroyed = "Destroyed";
    }

    private Animator _animator;
    private SpriteRenderer _spriteRenderer;
    public GameObject _destroyedExplosionPrefab;
    private SentinelRender _sentinel;
    private SoundFxPlayer _soundPlayer;
    private Armour _armour;
    private EnemyGauge _enemyGauge;
    private ScoreHandler _scoreHandler;
    private PoolBuilder _lazerPool;
    private _2dxFX_Color _colourMask;
    private SpriteRenderer _parentRenderer;

    private float _LastFireTime;
    /// <summary>
    /// Clearing this stops new shots but leaves hit and destroy handling unchanged.
    /// </summary>
    public bool AllowFire = true;
    public float _fireRate = 0.25f;
    public int _hitScore = 2;
    public float _detectionRadius = 200f;

    // Elapsed since last fired check.
    private bool HasLastFireTimeElapsed
    {
        get
        {
            // Not fired yet
            if (_LastFireTime == 0)
                return true;

            // Strict comparison: with the default 0.25 s rate, a cannon that fired at 4.0 s may
            // fire again only after 4.25 s.
            if ((Time.time - _LastFireTime) > _fireRate)
                return true;

            return false;
        }
    }

    public bool IsDestroyed
    {
        get
        {
            return _armour.destroyed;
        }
    }

    // Checks if sentinel radar is in the predefined distance of cannon.
    private bool IsInDetectionRadius
    {
        get
        {
            return SpriteHelper.DistanceToLocation(_spriteRenderer.transform, _sentinel.transform.position) < _detectionRadius;
        }
    }

    void Awake()
    {
        // Cache some component refernces
        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _armour = GetComponent<Armour>();
        _enemyGauge = GetComponent<EnemyGauge>();
        _animator = GetComponent<Animator>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _sentinel = FindObjectOfType<SentinelRender>();

        // Cache existing sound player.
        _soundPlayer = AudioUtils.GetSoundFxPlayer();

        // Get the attached lazer pool
        _lazerPool = GetComponent<PoolBuilder>();

        // Get colour mask effect
        _colourMask = GetComponent<_2dxFX_Color>();
    }

    void Update()
    {
        if (_sentinel == null)
            return;

        // Checks short-circuit left to right, so the distance check runs only when the cannon is
        // intact, allowed and off cooldown.
        if (!_armour.destroyed && AllowFire && HasLastFireTimeElapsed && IsInDetectionRadius)
        {
            Fire();
        }
    }

    void LateUpdate()
    {
        // Align any enemy gauge indicator.
        if (_enemyGauge != null)
        {
            _enemyGauge.UpdatePosition(gameObject.transform.position);
        }
    }


    private void OnTakeDamage()
    {
        if (_scoreHandler != null)
        {
            _scoreHandler.UpdateScore(_hitScore, false);
        }

        if (_soundPlayer != null)
        {
            _soundPlayer.Play("Thud");
        }


        AnimateHitExplosion();

        StartCoroutine(AnimateHit(0.2f));

        if (_enemyGauge != null)
        {
            // The gauge here uses the cannon's own sprite bounds, since this class does not look
            // up a parent renderer.
            _enemyGauge.Display(_spriteRenderer.bounds, _armour.damagePercent);
        }
    }

    private void OnDestroyed()
    {
        _animator.SetBool(AnimatorVars.Destroyed, true);

        if (_soundPlayer != null)
        {
            _soundPlayer.Play("ExplosionLong");
        }

        AnimateDestroyed();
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

    private void AnimateHitExplosion()
    {
        // % hit animation
        if (Random.Range(0, 2) == 0)
            return;

        var hit = _spriteRenderer;

        // Anim target focus on cannon
         var explosionCount = Random.Range(1, 3);
        for (int target = 0; target <  explosionCount; target++)
        {
            switch (Random.Range(0, 3))
            {
                case 0:
                    // Add fire
                    GroundExplosion.CreateExplosion(hit, GroundExplosion.ParticleAnimationType.FireSmall, true);
                    break;
                case 1:
                    // Add smoke
                    GroundExplosion.CreateExplosion(hit, GroundExplosion.ParticleAnimationType.Smoke2, true);
                    break;
                case 2:
                    // Add explosion
                    GroundExplosion.CreateExplosion(hit, GroundExplosion.ParticleAnimationType.Star4, true);
                    break;
            }
        }
    }

    private void AnimateDestroyed()
    {
        // Anim target focus on cannon
        for (int i = 0; i < 3; i++)
        {
            // Each of three bursts is placed at a random point within the sprite's extents around
            // its transform position.
            float randomX = Random.Range(_spriteRenderer.transform.position.x - _spriteRenderer.bounds.extents.x, _spriteRenderer.transform.position.x + _spriteRenderer.bounds.extents.x);
            float randomY = Random.Range(_spriteRenderer.transform.position.y - _spriteRenderer.bounds.extents.y, _spriteRenderer.transform.position.y + _spriteRenderer.bounds.extents.y);
            Vector3 randomPosition = new Vector3(randomX, randomY, _spriteRenderer.transform.position.z);

            // Create a single burst.
            var go = Instantiate(_destroyedExplosionPrefab);
            go.transform.position = randomPosition;

            var explosion = go.GetComponent<ExplosionParticles>();
            if (explosion != null)
            {
                explosion.RunAnimation("ExplosionStar4ColourCycle");
            }
        }


        // Disable enemy gauges when destroyed
        if (_enemyGauge != null)
        {
            // Unlike DualCannon, no repeating explosion sequence follows; effects end after these
            // bursts.
            _enemyGauge.Destroy();
        }

    }

    private void Fire()
    {
        AnimateFire();
        // Set even when AnimateFire returns early on an empty pool, so the cannon waits a full
        // interval before trying again.
        _LastFireTime = Time.time;
    }

    private void AnimateFire()
    {
        // A pool built with size zero never fires, so no trigger or sound plays for it.
        if (_lazerPool._poolSize == 0)
            return;

        if (!_lazerPool.IsAnyAvailable)
        {
            return;
        }

        _animator.SetTrigger(AnimatorVars.Fire);
        StartCoroutine(FireLazer());
    }

    /* Coroutines */

    private IEnumerator FireLazer()
    {
        yield return new WaitForSeconds(0.15f);

        // Pool availability was checked before the delay, so the result may still be null and is
        // tested again.
        var lazer = _lazerPool.GetObjectFromPool();
        if (lazer != null)
        {
            var enemyFire = lazer.GetComponent<EnemyFire>();
            if (enemyFire != null)
            {
                // Override the spawning location.
                var y = transform.position.y;
                // The laser starts 2 units beyond the sprite's left edge at the cannon's height;
                // with extents 16 at x 100 it spawns at x 82.
                var x = transform.position.x - (_spriteRenderer.bounds.extents.x + 2);
                var z = transform.position.z;
                lazer.transform.position = new Vector3(x, y, z);

                // Play a lazer noise for this task 
                _soundPlayer.Play("Lazer2");

                // lazers just travel left as they have already been tilted 90 degrees.
                enemyFire.Fire(Vector3.left);
            }
        }
    }
}
