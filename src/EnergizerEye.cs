using UnityEngine;
using System.Collections;
using DG.Tweening;

// Class: EnergizerEye. Inherits from Monobehaviour.
// This script is added to the Energizer Eye in the Boss prefab. It handles firing and when the eye is hit.
public class EnergizerEye : MonoBehaviour {

    // Private GameplayManager instance.
    private GameplayManager _gameplayManager;
	// Private ScoreHandler instance.
	private ScoreHandler _scoreHandler;
	// Private SoundFxPlayer instance.
	private SoundFxPlayer _soundPlayer;
	// Private PoolBuilder instance. Sets up the enemy fire lasers.
	private PoolBuilder _lazerPool;
	// Private _2dxFX_Color instance. Handles colouring the eye.
	private _2dxFX_Color _colourMask;
	// Private SpriteRenderer instance.
	private SpriteRenderer _spriteRenderer;
	// Private Armour instance. Manages when the eye has taken enough shots to be destroyed.
	private Armour _armour;
    // Private EnemyGauge instance.
    private EnemyGauge _enemyGauge;
	// Private time value reflecting the last time firing was activated.
	private float _LastFireTime;
	// Public boolean toggling the eye's firing.
	public bool AllowFire = true;
	// Public int representing score per hit.
	public int HitScore = 1;
	// Public rate at which to fire lasers.
	public float _fireRate = 0.25f;

    // Private getter property which tests if the last fire time has elapsed.
    private bool HasLastFireTimeElapsed {
		// The very first shot is immediate because 0 marks "never fired"; after that a shot is
		// allowed once more than _fireRate seconds have passed, so with 0.25 at most about four
		// lasers a second.
		get {
			// If last fire time was 0, no fires have occurred so return true.
			if (_LastFireTime == 0.0f) {
				return true;
			}
			// If the current game time minus _lastFireTime is larger than _fireRate, return true, else take default.
			if (Time.time - _LastFireTime > _fireRate) {
				return true;
			}
			return false;
		}
	}

	// Public getter property which evaluates if the object is destroyed.
	public bool IsDestroyed {
		get {
			// Without an Armour component the eye never reports itself destroyed.
			if (HasArmour)
			{
				return _armour.destroyed;
			}
			return false;
		}
	}

	// Public getter property which evaluates if the object has armour.
	public bool HasArmour {
		get {
			if (_armour == null)
			{
				return false;
			}
			return true;
		}
	}

	// Use this for initialization
	void Awake () {
		// Assign members.
		_soundPlayer = AudioUtils.GetSoundFxPlayer ();
		_scoreHandler = FindObjectOfType<ScoreHandler> ();
		_colourMask = GetComponent<_2dxFX_Color> ();
		_spriteRenderer = GetComponent<SpriteRenderer> ();
		_armour = GetComponent<Armour> ();
		_lazerPool = GetComponent<PoolBuilder> ();
        _enemyGauge = GetComponent<EnemyGauge>();

        // _gameplayManager stays null when no object carries the Game tag, and OnTakeDamage reads
        // it without a check.
        GameObject gameObj = GameObject.FindGameObjectWithTag (HSGlobals.GameGlobals.GameObjectTags.Game);
		if (gameObj != null) {
			_gameplayManager = gameObj.GetComponent<GameplayManager> ();
		}
	}
	
	// Update is called once per frame.
	void Update () {
		// If allow firing is checked, and last fire time has elapsed, fire lasers.
		if (AllowFire && HasLastFireTimeElapsed) {
			Fire ();
		}
	}

    /** Update the object's position. */
    void LateUpdate () {
        // Update the enemy gauge position.
        if (_enemyGauge != null) {
            Vector3 myPos = gameObject.transform.position;
            // Keeps the gauge 14 units below the eye every frame, after movement in Update has
            // run.
            _enemyGauge.UpdatePosition(new Vector3(myPos.x, myPos.y - 14, myPos.z));
        }
    }

	// Invoked when the object is hit. Updates the score. Plays a hit sound.
	// Also enables the hit flicker effect to animate the hit.
	// @Messages Sent from Armour.cs
	void OnTakeDamage () {

		// Each hit raises the multiplier only during the boss battle state; score and sound apply
		// in every state.
		if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
			// Increment the multiplier level.
			PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(1);
		}

		if (_scoreHandler != null) {
			_scoreHandler.UpdateScore (HitScore, false);
		}

        _soundPlayer.Play("Thud");

        if (_enemyGauge != null) {
            Bounds bounds = new Bounds();
            bounds.size = new Vector3(0.0f, 40.0f);
            // The bounds carry only a 40-unit height; the gauge is placed separately each
            // LateUpdate.
            _enemyGauge.Display(bounds, _armour.damagePercent);
        }

        StartCoroutine (AnimateHit (0.2f));

        // Generate boss run bonuses - fixed amount.
        if (_gameplayManager.IsBossRunMode
            && _armour.damagePercent < 100.0
            && (_armour.damagePercent % 20.0f) == 0.0f) {
            // Bonuses drop only when damage lands exactly on a multiple of 20 below 100, so at 0,
            // 20, 40, 60 and 80 percent; the level is a tenth of the percent, e.g. 60 gives 6. A
            // float damage value that skips the exact multiple drops nothing.
            GenerateBossRunBonus((int)(_armour.damagePercent * 0.1f));
        }
    }

    // Generates a bouncing power-up.
    private void GenerateBossRunBonus (int valueLevel) {
        // Integer Random.Range excludes the upper bound, so 2 to 5 pickups are spawned.
        int count = Random.Range (2, 6);
        for (int i = 0; i < count; i++) {
            GameObject bonuse = SpriteHelper.CreateGameObjectFromPrefabResource (HSGlobals.GameGlobals.PrefabPaths.PowerUps +
                "PowerUp-Bonus", transform.position);
            PowerUp powerUp = bonuse.GetComponent<PowerUp> ();
            powerUp.BouncingPowerUp = true;
            powerUp.AllowCollectionDelay = 0.1f;
            powerUp.SetBossRunBouncingScore(valueLevel);
            powerUp.ApplyImpulse (500.0f, 2000.0f);
            powerUp.SetTimeout (7.0f);
        }

        // Also generate some MEGA BONUSES.
        if (valueLevel > 5 &&
            Random.Range(0, 3) == 0) {
            GenerateMegaBonus();
        }
    }

    // Generate a mega bonus 1000 that bounces.
    public void GenerateMegaBonus () {
        GameObject powerUpObj = SpriteHelper.CreateGameObjectFromPrefabResource (HSGlobals.GameGlobals.PrefabPaths.PowerUps +
            "PowerUp-Mega-Bonus", transform.position);
        PowerUp powerUp = powerUpObj.GetComponent<PowerUp> ();
        powerUp.BouncingPowerUp = true;
        powerUp.AllowCollectionDelay = 0.1f;
        powerUp.SetBouncingScore1000();
        powerUp.ApplyImpulse(500.0f, 1000.0f);
        powerUp.SetTimeout (10.0f);
    }

	// Coroutine which animates the hit.
	private IEnumerator AnimateHit (float animTime) {
		// If _colourMask is null, wait until end of frame.
		if (_colourMask == null) {
			// This waits a single frame and fetches the mask again; with none the flash is skipped.
			yield return new WaitForEndOfFrame ();
			_colourMask = GetComponent<_2dxFX_Color> ();
		}
		if (_colourMask == null) {
			yield break;
		}
		
		// Turn on the mask.
		_colourMask.enabled = true;
		
		// Wait until animation is finished.
		yield return new WaitForSeconds (animTime);
		
		// Turn off the mask.
		_colourMask.enabled = false;
	}
	
	// Invoked when the object is destroyed. Sets up the destroyed animation and sound.
	// @Messages Sent from Armour.cs
	void OnDestroyed () {
		AnimateDestroyed ();
		// A destroyed eye stops firing.
		AllowFire = false;
	}

	// Animates the destroyed state.
	private void AnimateDestroyed () {
        // Disable sprite renderer.
        _spriteRenderer.enabled = false;

        // Create GFX fx
        EnemyExplosion.Create (transform, EnemyExplosion.EnemyExplosionTypes.PurpleBlast);

        // Play sfx sound.
        _soundPlayer.Play("Explosion9");

        // Remove the enemy gauge from the component tree.
        if (_enemyGauge != null) {
            _enemyGauge.Destroy();
        }
    }

    // Fire lasers and update last fire time.
    private void Fire () {
		AnimateFire ();
		// The timer is updated even when no laser could be taken from the pool.
		_LastFireTime = Time.time;
	}

	// Animate the firing action.
	private void AnimateFire () {
		// If the initial pool setup is equal to zero, return.
		if (_lazerPool._poolSize == 0) {
			return;
		}

		// If the pool is not available, return.
		if (!(_lazerPool.IsAnyAvailable)) {
			return;
		}

		FireLazer();
	}

	// Fire Lazer. Animates by plotting the lazer at the position of the gamobject holding this script, ands then randomly fires using
	// a random vector.
	private void FireLazer () {
		GameObject fireObject = _lazerPool.GetObjectFromPool ();
		if (fireObject != null) {
			EnemyFire fire = fireObject.GetComponent<EnemyFire>();
			if (fire != null) {
				float y = transform.position.y;
				float x = transform.position.x;
				float z = transform.position.z;
				Vector3 pos = new Vector3 (x, y, z);

				fire.transform.position = pos;
				// Each axis is random in -1 to 1, so the direction is not normalised and varies in
				// length; a near-zero vector is possible.
				fire.Fire (new Vector3 (Random.Range (-1.0f, 1.0f), Random.Range (-1.0f, 1.0f)));
			}
		}
	}
}
