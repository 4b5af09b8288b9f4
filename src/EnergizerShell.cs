using UnityEngine;
using System.Collections;
using DG.Tweening;

// Class: EnergizerShell. Inherits from Monobehaviour.
// This script is added to the Energizer Shell in the Boss prefab. It handles shell hit animations and when the shell is hit.
public class EnergizerShell : MonoBehaviour {
	
	// Private GameplayManager instance.
	private GameplayManager _gameplayManager;
    // Private ScoreHandler instance.
    private ScoreHandler _scoreHandler;
	// Private SoundFxPlayer instance.
	private SoundFxPlayer _soundPlayer;
	// Private _2dxFX_Color instance. Handles colouring the shell.
	private _2dxFX_Color _colourMask;
	// Private SpriteRenderer instance.
	private SpriteRenderer _spriteRenderer;
	// Private Armour instance. Manages when the shell has taken enough shots to be destroyed.
	private Armour _armour;
    // Private EnemyGauge instance.
    private EnemyGauge _enemyGauge;
    // Public score amount stored per hit.
    public int HitScore = 2;

	// Public getter property which evaluates if the object is destroyed.
	public bool IsDestroyed {
		get {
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
		_scoreHandler = FindObjectOfType<ScoreHandler>();
		_colourMask = GetComponent<_2dxFX_Color> ();
		_armour = GetComponent<Armour> ();
        _enemyGauge = GetComponent<EnemyGauge>();
        _spriteRenderer = GetComponent<SpriteRenderer>();

		// _gameplayManager stays null when no object carries the Game tag, and OnTakeDamage reads
		// it without a check.
		GameObject gameObj = GameObject.FindGameObjectWithTag (HSGlobals.GameGlobals.GameObjectTags.Game);
		if (gameObj != null) {
			_gameplayManager = gameObj.GetComponent<GameplayManager> ();
		}
    }
            
    // Update The object.
    void LateUpdate() {
        // Update the enemy gauge position.
        if (_enemyGauge != null) {
            Vector3 myPos = gameObject.transform.position;
            // Keeps the gauge 8 units left of and 10 units below the shell every frame.
            _enemyGauge.UpdatePosition(new Vector3(myPos.x - 8, myPos.y - 10, myPos.z));
        }
    }

	// Invoked when the object is hit. Updates the score and plays a hit sound.
    // Also enables the hit flicker effect to animate the hit.
    // @Messages Sent from Armour.cs
    void OnTakeDamage ()
    {
		// Each hit raises the multiplier only during the boss battle state.
		if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
			// Increment the multiplier level.
			PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber)
                .CurrentMultiplier.TargetDestroyed(1);
		}

        if (_scoreHandler != null)
        {
            _scoreHandler.UpdateScore(HitScore, false);
        }

		_soundPlayer.Play("Thud");
		// The hit explosion is drawn before the gauge update and flash, alongside the thud.
		AnimateHitExplosion();

        if (_enemyGauge != null) {
            Bounds bounds = new Bounds();
            bounds.size = new Vector3(0.0f, 40.0f);
            _enemyGauge.Display(bounds, _armour.damagePercent);
        }

		StartCoroutine(AnimateHit(0.2f));

        // Generate boss run bonuses - fixed amount.
		if (_gameplayManager.IsBossRunMode
			&& _armour.damagePercent < 100.0
			&& (_armour.damagePercent % 20.0f) == 0.0f) {
			// Bonuses drop only at exactly 0, 20, 40, 60 or 80 percent damage; the level is a
			// tenth of the percent, e.g. 40 gives 4.
			GenerateBossRunBonus ((int) (_armour.damagePercent * 0.1f));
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
        powerUp.ApplyImpulse(500.0f,
            1000.0f);
        powerUp.SetTimeout (10.0f);
    }

    // Coroutine which animates the hit.
    private IEnumerator AnimateHit (float animTime) {
        // If _colourMask is null, wait until end of frame.
        if (_colourMask == null) {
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

    // Animates the hit explosion-fx.
    private void AnimateHitExplosion() {

		// Decide if to show the effect.
		if (Random.Range(0, 2) == 0) {
			return;
		}

		SpriteRenderer renderer = _spriteRenderer;

        // One or two effects, each picked evenly from the three particle types.
        int loopRandomCount = Random.Range(1, 3);
		for (int i = 0; i < loopRandomCount; i++)
		{
			switch (Random.Range(0, 3))
		   {
				case 0:
					GroundExplosion.CreateExplosion(renderer,
						GroundExplosion.ParticleAnimationType.FireSmall, true, 1.0f);
					break;
				case 1:
					GroundExplosion.CreateExplosion(renderer,
						GroundExplosion.ParticleAnimationType.Explosion, true, 1.0f);
					break;
				case 2:
					GroundExplosion.CreateExplosion(renderer,
						GroundExplosion.ParticleAnimationType.Star4, true, 1.0f);
					break;
			}
		}
    }

    // Invoked when the object is destroyed. Sets up the destroyed animation and sound.
	// @Messages Sent from Armour.cs
	void OnDestroyed () {
		_soundPlayer.Play("ExplosionLong");
		AnimateDestroyed();
        // The shell uses ExplosionSpinOut for its death animation, so that component must exist on
        // the object.
        HSGlobals.GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.EnergizerShell);
    }

    // Animates the destroyed state.
    private void AnimateDestroyed() {
        // Enable explosion spin out fx.
        ExplosionSpinOut spinner = GetComponent<ExplosionSpinOut>();
        // GetComponent returns null when ExplosionSpinOut is absent, which would throw here.
        spinner.enabled = true;
    }
}
