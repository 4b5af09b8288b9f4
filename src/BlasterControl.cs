/*
 * A stationary enemy gun that watches the scene's SentinelRender object and, when it lies within
 * DetectionRadius on the side the blaster faces, fires pooled "MechoidBolt" projectiles at a
 * randomised interval with a short recoil nudge. Awake gathers sibling components and scene
 * objects once; Update drives firing, and LateUpdate keeps the gauge attached. OnTakeDamage and
 * OnDestroyed react to armour events. A hit adds score, sound, particles and a gauge display, and
 * in boss-run mode may drop bonuses. Destruction announces the kill, stops BlasterMove and plays
 * the explosion.
 */
using DG.Tweening;
using UnityEngine;

public class BlasterControl : MonoBehaviour
{

    public HSGlobals.GameGlobals.HorizontalDirection FacingDirection;
    /// <summary>
    /// MinimumFireRate and MaximumFireRate bound the random gap in seconds between shots;
    /// OnTakeDamage overwrites both once damage exceeds 50 percent.
    /// </summary>
    public float MinimumFireRate = 0.5f;
    public float MaximumFireRate = 0.5f;
    public float DetectionRadius = 175f;
    public int HitScore = 2;
    /// <summary>
    /// Prefab instantiated by CreateExplosion; it must carry an ExplosionCircleBlastAnimator
    /// component.
    /// </summary>
    public ExplosionEffect _destroyedExplosionEffect;

    private GameplayManager _gameplayManager;
    private Armour _armour;
    private ScoreHandler _scoreHandler;
    private SoundFxPlayer _soundPlayer;
    private EnemyGauge _enemyGauge;
    private HitMaskFlash _hitMask;
    private BlasterMove _blasterMove;
	private PoolBuilder _LazerPool;
    private SentinelRender _sentinel;
    private SpriteRenderer _renderer;

    private bool _inRecoil = false;

    /// <summary>
    /// Zero means never fired, which lets the first shot go out as soon as the target is in range.
    /// </summary>
    private float _LastFireTime = 0;
    private bool HasLastFireTimeElapsed
    {
        get 
        {
            if (_LastFireTime == 0f)
            {
                return true;
            }
            // The threshold is drawn afresh on every read, so with the defaults 0.5/0.5 the gap is
            // exactly 0.5 seconds, but with 0.25/0.75 each frame compares against a new value in
            // that range.
            if (Time.time - _LastFireTime > Random.Range(MinimumFireRate, MaximumFireRate))
            {
                return true;
            }
            return false;
        }
    }

    private bool IsInDetectionRadius
    {
        get 
        {
            if (_sentinel == null)
                return false;

            var result = false;
            // Besides distance, the target must be on the facing side: facing Left needs the
            // target's x smaller than the blaster's, otherwise larger, so a close target behind
            // the blaster is ignored.
            if (SpriteHelper.DistanceToLocation(transform, _sentinel.transform.position) < DetectionRadius)
            {
                if (FacingDirection == HSGlobals.GameGlobals.HorizontalDirection.Left)
                {
                    result = _sentinel.transform.position.x < transform.position.x;
                }
                else
                {
                    result = _sentinel.transform.position.x > transform.position.x;
                }
            }
            return result;
        }
    }

    public bool IsDestroyed
    {
        get 
        {
            // Without an Armour component the blaster reports never destroyed, so Fire never stops
            // for that reason.
            if (HasArmour)
            {
                return _armour.destroyed;
            }
            return false;
        }
    }

    public bool HasArmour
    {
        get
        {
            if (_armour == null)
                return false;

            return true;
        }
    }

	void Awake()
	{
        var game = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }

        _soundPlayer = AudioUtils.GetSoundFxPlayer();
	    _scoreHandler = FindObjectOfType<ScoreHandler>();
		_armour = GetComponent<Armour>();
		_enemyGauge = GetComponent<EnemyGauge>();
        _hitMask = GetComponent<HitMaskFlash>();
        _blasterMove = GetComponent<BlasterMove>();
        _sentinel = FindObjectOfType<SentinelRender>();
        _renderer = GetComponent<SpriteRenderer>();

        // Only the PoolBuilder whose pooled prefab is named "MechoidBolt" is used; if several
        // match the last one wins, and if none match _LazerPool stays null and Fire returns
        // without shooting.
        var components = GetComponents<PoolBuilder>();

		foreach (PoolBuilder item in components)
		{
			if (item._poolabeGameObject.name == "MechoidBolt")
			{
				_LazerPool = item;
			}
		}
	}

	private void LateUpdate()
	{
		if (_enemyGauge != null)
		{
			// Runs in LateUpdate so the gauge follows the position after every Update this frame
			// has moved the blaster.
			_enemyGauge.UpdatePosition(gameObject.transform.position);
		}
	}

    void Start()
    {
    }

    void Update()
    {
        if (IsInDetectionRadius)
        {
            if (HasLastFireTimeElapsed)
            {
                Fire();
            }
        }
    }

    private void OnTakeDamage()
    {
        // During a boss battle each hit also counts as one target destroyed for the current
        // player's multiplier.
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
            PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber)
                .CurrentMultiplier.TargetDestroyed(1);
        }

        if (_scoreHandler != null)
        {
            _scoreHandler.UpdateScore(HitScore, false);
        }
        _soundPlayer.Play("Thud");

        AnimateHitExplosion();

        if (_enemyGauge != null)
        {
            // The gauge receives an empty Bounds carrying only a height of 40, plus the current
            // damage percentage.
            var bounds = new Bounds();
            bounds.size = new Vector3(0, 40);
            _enemyGauge.Display(bounds, _armour.damagePercent);
        }

        if (_hitMask != null)
        {
            _hitMask.Animate();
        }

        // The change stays for the life of this instance: once damage is above 50 percent the gap
        // between shots becomes random between 0.25 and 0.75 seconds.
        if (_armour.damagePercent > 50)
        {
            MinimumFireRate = 0.25f;
            MaximumFireRate = 0.75f;
        }

        // Generate bonus objects
        if (_gameplayManager.IsBossRunMode && _armour.damagePercent < 100 && (_armour.damagePercent % 10 == 0))
        {
            // Bonuses drop only at damage values that are exact multiples of 10 below 100;
            // valueLevel is damage divided by 10, so damage 60 yields level 6, while 55 or 100
            // yields nothing.
            GenerateBossRunBonus((int)((_armour.damagePercent) * 0.1f));
        }
    }

    private void GenerateBossRunBonus(int valueLevel)
    {
        // Integer Random.Range excludes the upper bound, so 2 to 5 bonus objects spawn, each
        // bouncing out from the blaster's position and timing out after 7 seconds.
        var bonusCount = Random.Range(2, 6);

        for (var bCnt = 0; bCnt < bonusCount; bCnt++)
        {
            var powerupObj = SpriteHelper.CreateGameObjectFromPrefabResource(
                HSGlobals.GameGlobals.PrefabPaths.PowerUps + "PowerUp-Bonus",
                transform.position);

            var powerUp = powerupObj.GetComponent<PowerUp>();

            powerUp.BouncingPowerUp = true;
            powerUp.AllowCollectionDelay = 0.1f;
            powerUp.SetBossRunBouncingScore(valueLevel);
            powerUp.ApplyImpulse(500f, 2000f);
            powerUp.SetTimeout(7f);
        }

        // One in three chance of getting a mega bonus object
        if (valueLevel > 5 && Random.Range(0, 3) == 0)
        {
            // Only levels 6 to 9, that is damage 60 to 90, roll for the mega bonus, and
            // Random.Range(0, 3) == 0 succeeds one time in three.
            GenerateMegaBonus();
        }
    }
    
    /// <summary>
    /// Spawns one mega bonus at the blaster with a fixed 1000-point bouncing score, a smaller
    /// impulse than the regular bonus and a 10-second timeout.
    /// </summary>
    public void GenerateMegaBonus()
    {
        var powerupObj = SpriteHelper.CreateGameObjectFromPrefabResource(
            HSGlobals.GameGlobals.PrefabPaths.PowerUps + "PowerUp-Mega-Bonus",
            transform.position);

        var powerUp = powerupObj.GetComponent<PowerUp>();

        powerUp.BouncingPowerUp = true;
        powerUp.AllowCollectionDelay = 0.1f;
        powerUp.SetBouncingScore1000();
        powerUp.ApplyImpulse(500f, 1000f);
        powerUp.SetTimeout(10f);
    }

    private void AnimateHitExplosion()
    {
        // Random.Range(0, 2) returns 0 or 1, so half of all hits skip the particles.
        if (Random.Range(0, 2) == 0)   // 50% of the time
            return;

        // One or two bursts, each picking one of three particle types with equal chance.
        var burstCount = Random.Range(1, 3);
        for (int i = 0; i < burstCount; i++)
        {
            var choice = Random.Range(0, 3);
            switch (choice)
            {
                case 0:
                    GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.HunterHit);
                    break;
                case 1:
                    GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.Fire);
                    break;
                case 2:
                    GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.Smoke2);
                    break;
            }
        }
    }

    private void OnDestroyed()
    {
		HSGlobals.GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.BlasterControl);
		
		_soundPlayer.Play("ExplosionLong");
		
        AnimateDestroyed();
    }
    
    private void AnimateDestroyed()
    {
        if (_enemyGauge != null)
        {
            _enemyGauge.Destroy();
        }

        if (_blasterMove != null)
        {
            // Stops the up-and-down loop from scheduling further moves; a move already under way
            // is not cancelled here.
            _blasterMove.MoveStop();
        }

        CreateExplosion();
        ExplodeBlaster();
    }

    private void ExplodeBlaster()
    {
        var explodableComponent = transform.GetComponent<Explodable>();
        if (explodableComponent != null)
        {
            explodableComponent.explode(true, true);
        }
    }

    private void CreateExplosion()
    {
        // The effect is placed at the blaster and its green circle blast grows from zero to 1.15
        // scale over 0.75 seconds.
        var explosionObject = Instantiate<ExplosionEffect>(_destroyedExplosionEffect);
        explosionObject.transform.position = gameObject.transform.position;

        var explosion = explosionObject.GetComponent<ExplosionCircleBlastAnimator>();
        explosion.CircleColour = ColourHelper.GreenColour;
        explosion.ScaleXDuration = 0.75f;
        explosion.ScaleYDuration = 0.75f;
        explosion.ScaleXFrom = 0f;
        explosion.ScaleYFrom = 0f;
        explosion.ScaleXTo = 1.15f;
        explosion.ScaleYTo = 1.15f;

        explosion.Animate();

        // Destroyed 0.8 seconds later, just after the 0.75-second scale animation has finished.
        DOVirtual.DelayedCall(0.8f, () =>
        {
            Destroy(explosionObject.gameObject);
        });
    }

    private void Fire()
    {
        if (IsDestroyed)
            return;

        if (_LazerPool == null)
            return;

		// The pool checks come first: an empty or exhausted pool skips the shot without touching
		// _LastFireTime, so the blaster retries on the next frame.
		if (_LazerPool._poolSize == 0)
			return;

		if (!_LazerPool.IsAnyAvailable)
			return;

        // The fire time is stamped before taking from the pool, so even if no projectile comes
        // back the cooldown restarts.
        _LastFireTime = Time.time;
		
		var projectile = _LazerPool.GetObjectFromPool();
		
		if (projectile != null)
		{
			var lazer = projectile.GetComponent<EnemyFire>();
			if (lazer != null)
			{
				// Clearing the trail stops a reused projectile drawing a streak from its previous
				// position to its new spawn point.
				var trail = projectile.GetComponent<TrailRenderer>();
				if (trail != null)
				{
					trail.Clear();
				}
				
				var yPos = transform.position.y;
				var xPos = transform.position.x;
				var zPos = transform.position.z;
				
				// Random vertical spread: 8 above, level with, or 8 below the blaster's centre,
				// each with chance one in three.
				switch (Random.Range(0, 3))
				{
					case 0:
						yPos = yPos + 8;
						break;
					case 1:
						yPos = yPos;
						break;
					case 2:
						yPos = yPos - 8;
						break;
				}
				
				// The muzzle sits 10 units beyond the sprite's half-width on the facing side; at x
				// 100 with extents.x 20 facing Left the projectile appears at x 70.
				if (FacingDirection == HSGlobals.GameGlobals.HorizontalDirection.Left)
				{
					xPos = xPos - _renderer.bounds.extents.x - 10f;
				}
				else
				{
					xPos = xPos + _renderer.bounds.extents.x + 10f;
				}
				var pos = new Vector3(xPos, yPos, zPos);
				projectile.transform.position = pos;

                Vector3 firingDirection;
				if (FacingDirection == HSGlobals.GameGlobals.HorizontalDirection.Left)
				{
                    firingDirection = Vector3.left;
				}
				else
				{
                    // Negating Vector3.left gives a rightward direction.
                    firingDirection = -Vector3.left;
				}

                lazer.Fire(firingDirection);

				_soundPlayer.Play("LazerMechoidBlaster");

                AnimateRecoil();
			}
		}
    }

    private void AnimateRecoil()
    {
        // The flag drops any recoil requested while one is still playing, so rapid shots cannot
        // stack offsets.
        if (_inRecoil)
            return;

        _inRecoil = true;

        // Recoil kicks 5 units opposite to the firing direction in 0.075 seconds, then moves back
        // 5 units over 0.25 seconds; both are relative moves, so the horizontal position ends
        // where it started.
        var x = FacingDirection == HSGlobals.GameGlobals.HorizontalDirection.Left ? 5f : -5f;
        var sequence = DOTween.Sequence();

        sequence.Append(
            transform.DOBlendableMoveBy(new Vector2(x, 0), 0.075f));

        sequence.Append(
            transform.DOBlendableMoveBy(new Vector2(-x, 0), 0.25f));

        sequence.SetEase(Ease.Linear);

        sequence.OnComplete(() =>
        {
            _inRecoil = false;
        });
    }
}
