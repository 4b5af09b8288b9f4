using DG.Tweening;
using HSGlobals;
using System.Collections;
using UnityEngine;

/// <summary>
/// A cannon that tracks the player's SentinelRender and fires pooled lasers from a muzzle point at
/// its barrel tip, either turning toward the sentinel by itself or following an angle set from
/// outside in manual mode. Update fires only when the fire interval has passed and the sentinel is
/// within _detectionRadius, and a boss cannon stays idle outside the BossBattle state. The damage
/// and destruction handlers update score, multiplier, gauge and effects, and in boss-run mode drop
/// bonus pickups at each tenth of damage. After destruction a linked DOTween sequence keeps making
/// fire explosions on the cannon or its parent sprite.
/// </summary>
public class DualCannon : BaseCannon, ICannon
{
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
    private TargetHandler _targetHandler;
    private PoolBuilder _lazerPool;
    private _2dxFX_Color _colourMask;
    private GameObject _turretEnd;
    private SpriteRenderer _parentRenderer;
    private bool _manualControl = false;
    private float _currentManualAngle;

    /// <summary>
    /// Zero means the cannon has not fired yet; Fire sets it to Time.time.
    /// </summary>
    private float _LastFireTime;
    public float _fireRate = 0.25f;
    public float _manualFireRate = 0.5f;
    public int _hitScore = 2;
    public float _rotationSpeed = 5f;
    public float _detectionRadius = 200f;
    public bool _isBoss = true;

    // Elapsed since last fired check.
    private bool HasLastFireTimeElapsed
    {
        get
        {
            // Manual control uses the slower _manualFireRate (0.5 s by default) instead of
            // _fireRate (0.25 s).
            float check = (_manualControl) ? _manualFireRate : _fireRate;
            // Not fired yet
            if (_LastFireTime == 0)
                return true;

            // The comparison is strict: with a 0.25 s rate and a shot at 10.0 s, a check at 10.2 s
            // fails and one at 10.3 s passes.
            if ((Time.time - _LastFireTime) > check)
                return true;

            return false;
        }
    }

    public bool IsDestroyed
    {
        get { return _armour.destroyed; }
    }

    public bool IsVisible
    {
        get
        {
            return _spriteRenderer.isVisible;
        }
    }

    // Checks if sentinel radar is in the predefined distance ofcannon.
    private bool IsInDetectionRadius
    {
        get
        {
            return SpriteHelper.DistanceToLocation(_spriteRenderer.transform, _sentinel.transform.position) < _detectionRadius;
        }
    }

    public void EnableManualControl(bool enable)
    {
        _manualControl = enable;
    }

    public void SetManualAngle(float angle)
    {
        // An angle of exactly zero is ignored, so the cannon keeps the last non-zero angle it was
        // given.
        if (angle == 0)
            return;
        _currentManualAngle = angle;
    }

    protected override void Awake()
    {
        base.Awake();

        // Cache some component refernces
        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _targetHandler = FindObjectOfType<TargetHandler>();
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

        // Get parent render info
        if (transform.parent != null)
        {
            _parentRenderer = transform.parent.GetComponent<SpriteRenderer>();
        }

        // A child object 18 units along local negative x marks the barrel tip; since it is
        // parented, it turns with the cannon and FireLazer spawns lasers from its world position.
        _turretEnd = new GameObject();
        _turretEnd.transform.SetParent(transform);
        _turretEnd.transform.localPosition = new Vector2(-18, 0);
    }

    void Update()
    {
        // Boss cannons do nothing outside BossBattle; non-boss cannons skip this check.
        if (_isBoss && _gameplayManager.CurrentState != GameplayManager.GameplayState.BossBattle)
            return;

        if (_sentinel == null)
            return;

        // Cannon is not ready if still transparent
        if (_spriteRenderer.color.a < 1f)
            return;

        if (!_armour.destroyed)
        {
            if (_manualControl == true)
                RotateToAngle(_currentManualAngle);
            else
                SpriteHelper.RotateToLocation(transform, _sentinel.transform.position, _rotationSpeed, 180f);

            // The interval check runs first; IsInDetectionRadius then measures from this sprite to
            // the sentinel.
            if (HasLastFireTimeElapsed && IsInDetectionRadius)
            {
                Fire();
            }
        }
    }

    public void RotateToAngle(float angle)
    {
        Quaternion rot = Quaternion.AngleAxis(angle, Vector3.forward);
        // Slerp covers only deltaTime times _rotationSpeed of the remaining turn per frame; at 60
        // fps and speed 5 that is about 8 percent, so the barrel eases toward the angle instead of
        // snapping.
        transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * _rotationSpeed);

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
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
            // During the boss battle every hit also counts toward the player's current multiplier.
            PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(1);
        }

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

        if (_enemyGauge != null && _parentRenderer != null)
        {
            // The gauge needs a parent sprite and is sized to the parent's bounds, not to the
            // cannon's own.
            _enemyGauge.Display(_parentRenderer.bounds, _armour.damagePercent);
        }

        // Drop a number of powerups (if in boss run mode ONLY if 10 percent logic (Max of 10).
        if (_isBoss && _gameplayManager.IsBossRunMode)
        {
            // A hit at exactly 60 percent damage gives level 6, which also makes the mega bonus
            // possible; a hit landing at 0 percent passes too and gives level 0, while 100 percent
            // is excluded.
            if (_armour.damagePercent < 100 && _armour.damagePercent % 10 == 0)
            {
                GenerateBossRunBonus((int)(_armour.damagePercent * 0.1f));
            }
        }

    }

    private void OnDestroyed()
    {
        // This is the final target to destroy in boss battle
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
            if (_targetHandler != null)
                _targetHandler.TargetDestroyed();
        }

        // The destroyed flag is set before the explosion effects, and Update stops turning and
        // firing once armour reports destroyed.
        _animator.SetBool(AnimatorVars.Destroyed, true);

        if(_soundPlayer) _soundPlayer.Play("ExplosionLong");

        // Force a multiplier to max immediately
        PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentMultiplier.SetMax();

        /* Generate power up burst */
        if(!_isBoss)
            GeneratePowerUpBurst();

        AnimateDestroyed();

        // Send a message to any subscribed event handlers.
        GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.DualCannon);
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

        // Hit effects target the parent sprite when there is one, so they cover the whole body the
        // cannon is mounted on.
        var hit = _parentRenderer ?? _spriteRenderer;

        // Anim target focus on cannon
        var explosionCount = Random.Range(1, 4);
        for (int target = 0; target < explosionCount; target++)
        {
            switch (Random.Range(0, 3))
            {
                case 0:
                    GroundExplosion.CreateExplosion(hit, GroundExplosion.ParticleAnimationType.FireSmall, true);
                    break;
                case 1:
                    GroundExplosion.CreateExplosion(hit, GroundExplosion.ParticleAnimationType.Smoke2, true);
                    break;
                case 2:
                    GroundExplosion.CreateExplosion(hit, GroundExplosion.ParticleAnimationType.Smoke3, true);
                    break;
            }
        }
    }

    private void AnimateDestroyed()
    {
        var targetRenderer = _parentRenderer ?? _spriteRenderer;

        // Anim target focus on cannon
        for(int i=0; i < 3; i++)
        {
            // Each of the three bursts lands at a random point inside the target's bounds extents
            // around its transform position.
            float randomX = Random.Range(targetRenderer.transform.position.x - targetRenderer.bounds.extents.x, targetRenderer.transform.position.x + targetRenderer.bounds.extents.x);
            float randomY = Random.Range(targetRenderer.transform.position.y - targetRenderer.bounds.extents.y, targetRenderer.transform.position.y + targetRenderer.bounds.extents.y);
            Vector3 randomPosition = new Vector3(randomX, randomY, targetRenderer.transform.position.z);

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
            _enemyGauge.Destroy();
        }

        // This object continues to generate scary explosions at random locations
        var sequence = DOTween.Sequence();
        sequence.AppendCallback(() =>
        {
            GroundExplosion.CreateExplosion(targetRenderer, GroundExplosion.ParticleAnimationType.Fire, true);
        });
        // The interval is chosen once when the sequence is built, so each cannon repeats at its
        // own fixed pace between 0.35 and 1 second.
        sequence.AppendInterval(Random.Range(0.35f, 1f));
        // SetLoops(-1) repeats without end; SetLink ties the sequence to this GameObject so
        // DOTween kills it when the object is destroyed.
        sequence.SetLoops(-1).SetLink(gameObject);
    }

    private void Fire()
    {
        AnimateFire();
        // The time is recorded even when AnimateFire finds no free laser, so an empty pool still
        // waits a full interval before trying again.
        _LastFireTime = Time.time;
    }

    private void AnimateFire()
    {
        if (_lazerPool._poolSize == 0)
            return;

        if (!_lazerPool.IsAnyAvailable)
        {
            return;
        }

        _animator.SetTrigger(AnimatorVars.Fire);
        StartCoroutine(FireLazer(_sentinel.transform));
    }

    private IEnumerator FireLazer(Transform towardTransform)
    {
        // The laser appears 0.15 s after the Fire trigger; the pool is checked again because a
        // laser can be taken during the wait.
        yield return new WaitForSeconds(0.15f);

        var lazer = _lazerPool.GetObjectFromPool();
        if (lazer != null)
        {
            var lazerFire = lazer.GetComponent<EnemyFire>();
            if (lazerFire != null)
            {
                lazer.transform.position = _turretEnd.transform.position;
                // Copying the cannon's rotation sends FireForward along the barrel's current
                // heading.
                lazer.transform.rotation = transform.rotation;
                _soundPlayer.Play("Lazer2");
                lazerFire.FireForward(true);
            }
        }
    }

}
