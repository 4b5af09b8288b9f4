using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using HyperSentinel.Mixer;

/// A class representing a SWARM of turrets which are weak link on the boss to destroy.

[RequireComponent(typeof(SpriteRenderer))]
public class Horde : MonoBehaviour, IPoolableGameObject, IMixerTaggable {

	/// The launch type enumerator.
	public enum LaunchType {
		CarrierRelative, SentinelRelative, Mixer, Auto
	}

	// Private constant float representing launch bounding offset.
	private const float BoundsOffset = 150.0f;

	// The current launch type.
	public LaunchType _launchType;

	// Private SoundFxPlayer instance.
	private SoundFxPlayer _soundPlayer;
	// Private SpriteRenderer instance.
	private SpriteRenderer _spriteRenderer;
	// Private Collider instance.
	private Collider2D _collider;
	// Private Armour instance. Manages when the object has taken enough shots to be destroyed.
	private Armour _armour;
	// Private GameWorld instance.
	private GameWorld _gameWorld;
    // Private GameplayManager instance.
    private GameplayManager _gameplayManager;
	// Private PowerUpManager instance.
	private PowerUpManager _powerUpManager;
	// Private EnemyShadow instance.
	private EnemyShadow _shadow;
	// Private Light instances. For headlights.
	private Light[] _headlights;
	// Private ScoreHandler instance.
	private ScoreHandler _scoreHandler;
	// Private MultiplierHandler instance.
	private MultiplierHandler _multiplierHandler;
	// Public int representing hit score.
	public int _HitScore = 1;
	// Public EnemyExplosionTypes enum value referencing a chosen explosion.
	public EnemyExplosion.EnemyExplosionTypes _ExplosionType = EnemyExplosion.EnemyExplosionTypes.PurpleBlast;
	// Private Vector2 representing the target position moves towards.
	private Vector2 _targetPosition = new Vector2 (0.0f, 0.0f);
	// Private Enemy movement speed enumerator.
	private HSGlobals.GameGlobals.EnemySpeeds _attackSpeed = HSGlobals.GameGlobals.EnemySpeeds.Fast;
    // Private Tweener instance. Handles move actions.
    private Tweener _moveTween;

    // Private Camera instance.
    private Camera _gameCamera;
    // Private SentinelMotion instance.
    private SentinelMotion _sentinelMotion;

    /** Unique mixer identity. */
    public MixerPlayerStat PlayerStat { get; set; }

    // Getters property.

    // Public getter property which returns true if the object can be drawn from the pool.
    public bool IsAvailable {
		get {
            // Availability is tied to the active flag, so any inactive member counts as free for
            // the pool.
            return !gameObject.activeSelf;
        }
	}

	// Pool contract methods.

	// Invoked when the object is about to be returned to the pool. Place in idle state.
	public void ResetForPool () {
		// Armour is reset and running tweens killed before deactivating, so a recycled member
		// carries no old damage or movement.
		_armour.Reset ();
        if (_moveTween != null) {
            _moveTween.Kill();
        }
        if (_spriteRenderer != null)
        {
            _spriteRenderer.DOKill();
        }
		gameObject.SetActive (false);
	}

	// Invoked when the object is about to be drawn from the pool. Place in active state.
	public void RetrieveFromPool () {
		_armour.Reset ();
		gameObject.SetActive (true);
		// Set initial render as transparent.
		_spriteRenderer.SetAlpha(0.0f);
        _spriteRenderer.gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

		if (_collider != null) {
			_collider.enabled = true;
		}
	}

	// Animates the enemy launched from the carrier-relative.
	private void LaunchCarrierRelative () {

		float x = 0.0f, y = 0.0f, targetX = 0.0f, targetY = 0.0f;

		// Picks a side evenly; starting at the left edge faces right and vice versa, moving
		// headlights to 35 percent of sprite width on the facing side.
		int horzRand = UnityEngine.Random.Range(0, 2);
		if (horzRand == 0) {
			x = _gameWorld.minBounds.x - BoundsOffset;
			targetX = _gameWorld.maxBounds.x + BoundsOffset;
			if (_spriteRenderer.flipX) {
				_spriteRenderer.flipX = false;
				_shadow.flipX = false;
				// Move all the headlights to the other side of the enemy.
				foreach (Light light in _headlights) {
					Vector3 localPos = light.transform.localPosition;
					light.transform.localPosition = new Vector3(_spriteRenderer.bounds.size.x * 0.35f, localPos.y, localPos.z);
				}
			}
		} else {
			x = _gameWorld.maxBounds.x + BoundsOffset;
			targetX = _gameWorld.minBounds.x - BoundsOffset;
			if (!_spriteRenderer.flipX) {
				_spriteRenderer.flipX = true;
				_shadow.flipX = true;
				// Move all the headlights to the other side of the enemy.
				foreach (Light light in _headlights) {
					Vector3 localPos = light.transform.localPosition;
					light.transform.localPosition = new Vector3(-(_spriteRenderer.bounds.size.x * 0.35f), localPos.y, localPos.z);
				}
			}
		}

		// Target y equals start y, so the crossing is horizontal.
		y = UnityEngine.Random.Range (_gameWorld.minBounds.y, _gameWorld.maxBounds.y);
		targetY = y;
		transform.position = new Vector3 (x, y, 0.0f);
		_targetPosition = new Vector3 (targetX, targetY, 0.0f);

        // Attack speed.
        _attackSpeed = HSGlobals.GameGlobals.EnemySpeeds.Fast;
		// Carrier launches pick evenly among four speeds; sentinel launches below omit MediumSlow.
		switch (UnityEngine.Random.Range(0, 4)) {
			case 0:
				_attackSpeed = HSGlobals.GameGlobals.EnemySpeeds.MediumSlow;
				break;
			case 1:
				_attackSpeed = HSGlobals.GameGlobals.EnemySpeeds.Medium;
                break;
			case 2:
				_attackSpeed = HSGlobals.GameGlobals.EnemySpeeds.Fast;
                break;
			case 3:
				_attackSpeed = HSGlobals.GameGlobals.EnemySpeeds.Rapid;
                break;
        }

		SpriteHelper.AnimateFadeAndScale(_spriteRenderer, 1.0f, true, 1.0f);
		StartMove ();
	}

    // Animates the enemy launched from the sentinel-relative.
    private void LaunchSentinelRelative()
    {
        // Without a SentinelMotion in the scene a sentinel-relative launch does nothing and the
        // member stays placed where it was.
        if (!_sentinelMotion)
            return;

        // Orthographic size is half the view height, so height and width give the full visible
        // area; starting one width from the camera centre places the member off screen.
        float height = _gameCamera.orthographicSize * 2;
        float width = height * _gameCamera.aspect;
        float x = 0.0f, y = 0.0f, targetX = 0.0f, targetY = 0.0f;

        // Moving right spawns ahead on the right and flies left to just inside the left bound;
        // left and any other direction mirror this.
        switch (_sentinelMotion.CurrentDirection)
        {
            case SentinelMotion.Direction.Right:
                x = _gameCamera.transform.position.x + width;
                targetX = _gameWorld.minBounds.x + BoundsOffset;
                _spriteRenderer.flipX = true;
                _shadow.flipX = true;
                // Move all the headlights to the other side of the enemy.
                foreach (Light light in _headlights)
                {
                    Vector3 localPos = light.transform.localPosition;
                    light.transform.localPosition = new Vector3(-_spriteRenderer.bounds.size.x * 0.35f, localPos.y, localPos.z);
                }
                break;
            case SentinelMotion.Direction.Left:
            default:
                x = _gameCamera.transform.position.x - width;
                targetX = _gameWorld.maxBounds.x - BoundsOffset;
                _spriteRenderer.flipX = false;
                _shadow.flipX = false;
                // Move all the headlights to the other side of the enemy.
                foreach (Light light in _headlights)
                {
                    Vector3 localPos = light.transform.localPosition;
                    light.transform.localPosition = new Vector3(_spriteRenderer.bounds.size.x * 0.35f, localPos.y, localPos.z);
                }
                break;
        }

        y = UnityEngine.Random.Range(_gameWorld.minBounds.y, _gameWorld.maxBounds.y);
        targetY = y;
        transform.position = new Vector3(x, y, 0.0f);
        _targetPosition = new Vector3(targetX, targetY, 0.0f);

        // Attack speed.
        _attackSpeed = HSGlobals.GameGlobals.EnemySpeeds.Fast;
        switch (UnityEngine.Random.Range(0, 3))
        {
            case 0:
                _attackSpeed = HSGlobals.GameGlobals.EnemySpeeds.Medium;
                break;
            case 1:
                _attackSpeed = HSGlobals.GameGlobals.EnemySpeeds.Fast;
                break;
            case 2:
                _attackSpeed = HSGlobals.GameGlobals.EnemySpeeds.Rapid;
                break;
        }

        SpriteHelper.AnimateFadeAndScale(_spriteRenderer, 1.0f, true, 1.0f);
        StartMove();
    }

    // Public method which invokes the run commands.
    public void Run() {
		switch (_launchType == LaunchType.Auto ? (LaunchType)UnityEngine.Random.Range(0, 2) : _launchType) {
			case LaunchType.CarrierRelative:
				LaunchCarrierRelative();
				break;
            case LaunchType.SentinelRelative:
            case LaunchType.Mixer:
                LaunchSentinelRelative();
				break;
		}
	}

	// Unity method. Use for initialization.
	void Awake () {
		_gameWorld = FindObjectOfType<GameWorld>();
        // Requires an object tagged MainCamera with a Camera component.
        _gameCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        _sentinelMotion = FindObjectOfType<SentinelMotion>();
		_soundPlayer = AudioUtils.GetSoundFxPlayer ();
		_scoreHandler = FindObjectOfType<ScoreHandler> ();
		_multiplierHandler = FindObjectOfType<MultiplierHandler> ();
		_spriteRenderer = GetComponent<SpriteRenderer> ();
		_shadow = GetComponentInChildren<EnemyShadow> ();
		_headlights = GetComponentsInChildren<Light> ();
		_armour = GetComponent<Armour> ();
		_collider = GetComponent<Collider2D> ();
		_powerUpManager = FindObjectOfType<PowerUpManager> ();

		GameObject gameObj = GameObject.FindGameObjectWithTag (HSGlobals.GameGlobals.GameObjectTags.Game);
		if (gameObj != null) {
			_gameplayManager = gameObj.GetComponent<GameplayManager> ();
		}
	}
	
	// Invoked when the object is destroyed. Sets up the destroyed animation and sound.
	// @Messages Sent from Armour.cs
	void OnDestroyed () {
		HSGlobals.GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.Horde);
		EnemyExplosion.Create(transform, _ExplosionType);
		_soundPlayer.Play ("Explosion8");

		if (_scoreHandler != null) {
			_scoreHandler.UpdateScore (_HitScore, false);
		}

		// Multiplier gain on a kill applies only in surge mode and is 2 per member.
		if (_gameplayManager.IsSurgeMode && _multiplierHandler != null) {
			PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentMultiplier
                .TargetDestroyed(2);
		}
	    
        // Check if to drop power up.
		DropSmartBomb ();

        // A destroyed member goes straight back to the pool rather than being destroyed.
        ResetForPool ();
	}

	// Drops a smart bomb power up if required.
	private void DropSmartBomb () {

		// Smart bombs drop only in the Targets state and never in surge mode.
		if (_gameplayManager.CurrentState != GameplayManager.GameplayState.Targets) {
			return;
		}

		if (_gameplayManager.IsSurgeMode) {
			return;
		}

		bool shouldDrop = false;

		// At energy 3 or below there is an even chance of a drop.
		if (PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentEnergy <= 3) {
			shouldDrop = UnityEngine.Random.Range(0, 2) == 0;
        } 
		else  {
			// Range(0, 2) yields only 0 or 1, so this is always false and above 3 energy nothing
			// drops.
			shouldDrop = UnityEngine.Random.Range(0, 2) == 4;
        }

		// Drop smart bomb.
		if (shouldDrop) {
			_powerUpManager.DropSmartBomb (gameObject);
		}
	}

    // Method which invokes the start move tweening action.
	private void StartMove () {
        // Duration comes from the world width and chosen speed, independent of the actual distance
        // travelled.
        _moveTween = transform.DOMove((Vector3)_targetPosition,
            HSGlobals.GameGlobals.ToDurationSpeed(_gameWorld.width, _attackSpeed)).SetEase(Ease.Linear).OnComplete(
            () => {
                // Fade out sprite.
                _spriteRenderer.AnimateFadeAndScale(1.0f, false, 1.0f);

                // Destroy after delay.
                StartCoroutine(Teardown(1.25f));
            });
    }

	// Coroutine which completely destroys the object after a small delay.
	private IEnumerator Teardown (float delaySeconds) {

		yield return new WaitForSeconds (delaySeconds);

        ResetForPool ();
    }

}
