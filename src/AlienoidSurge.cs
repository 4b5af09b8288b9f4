/*
 * Drives a pooled enemy that crosses the screen once from right to left at a random height, speed
 * and colour, then fades out and returns itself to the pool. RetrieveFromPool resets armour and
 * hides the sprite at zero alpha and scale. Run then places the object past the right edge and
 * starts the fade-in and the move tween. When the tween completes, the sprite fades out and
 * Teardown deactivates the object 1.25 seconds later; destruction instead reports the kill, scores
 * it and deactivates at once.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using HSGlobals;

[RequireComponent(typeof(SpriteRenderer))]
public class AlienoidSurge : MonoBehaviour, IPoolableGameObject {
    public int _HitScore = 1;
    public EnemyExplosion.EnemyExplosionTypes _ExplosionType = EnemyExplosion.EnemyExplosionTypes.PurpleBlast;

    private const float BoundsOffset = 150f; // offset that enemies are spawned (so not seen)

    private SoundFxPlayer _soundPlayer;

    // Sprite renderer
    private SpriteRenderer _spriteRenderer;

    // Collider
    private Collider2D _collider;

    private Armour _armour;

    // World bounds
    private GameWorld _gameWorld;

    /// <summary>
    /// Written by Run and read by StartMove, so Run must assign it before the tween is created.
    /// </summary>
    private Vector2 _targetPosition = new Vector2(0, 0);

    private GameplayManager _gameplayManager;

    // Score handling
    private ScoreHandler _scoreHandler;

    // point tracker
    private MultiplierHandler _multiplierHandler;

    // Attack speed
    private GameGlobals.EnemySpeeds _attackSpeed = GameGlobals.EnemySpeeds.Fast;

    // Movement tween
    private Tweener _moveTween;


    /// <summary>
    /// The pool treats any inactive instance as free, so the deactivation in ResetForPool is what
    /// releases it.
    /// </summary>
    public bool IsAvailable => !gameObject.activeSelf;

    /// <summary>
    /// Kills the move tween and every tween targeting the sprite renderer, so a fade started by Run
    /// or by the completion callback stops when the object is pooled; deactivating also stops a
    /// pending Teardown coroutine.
    /// </summary>
    public void ResetForPool() {
        // Kill move tween
        if (_moveTween != null) {
            _moveTween.Kill();
        }

        // Kill tweens on sprite renderer
        if (_spriteRenderer != null) {
            _spriteRenderer.DOKill();
        }

        // Deactivate
        gameObject.SetActive(false);
    }

    public void RetrieveFromPool() {
        // Reset armour
        _armour.Reset();

        // Activate
        gameObject.SetActive(true);

        // Reset sprite renderer
        SpriteHelper.SetAlpha(_spriteRenderer, 0, true);
        // Zero alpha and zero scale are the starting values that the fade-and-scale in Run grows
        // from.
        _spriteRenderer.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);

        // Restore collider
        if (_collider != null) {
            _collider.enabled = true;
        }
    }

    public void Run() {
        var fromPosition = 0f;
        var fromYPos = 0f;
        var toPosition = 0f;
        var toYPos = 0f;

        // Set opposite sides
        fromPosition = _gameWorld.maxBounds.x + BoundsOffset;
        toPosition = _gameWorld.minBounds.x - BoundsOffset;

        // Random vertical position, same at start and end
        fromYPos = Random.Range(_gameWorld.minBounds.y, _gameWorld.maxBounds.y);
        toYPos = fromYPos;

        // Set start position
        transform.position = new Vector3(fromPosition, fromYPos, 0f);

        // Set end position
        _targetPosition = new Vector3(toPosition, toYPos, 0f);

        // Random speed
        _attackSpeed = GameGlobals.EnemySpeeds.Fast;
        // Integer Random.Range excludes the upper bound, so this yields 0, 1 or 2 and each speed
        // has a one-in-three chance; the colour switch below draws the same way.
        switch (Random.Range(0, 3)) {
            case 0:
                _attackSpeed = GameGlobals.EnemySpeeds.MediumSlow;
                break;
            case 1:
                _attackSpeed = GameGlobals.EnemySpeeds.Medium;
                break;
            case 2:
                _attackSpeed = GameGlobals.EnemySpeeds.Fast;
                break;
        }

        // Set renderer colours
        switch (Random.Range(0, 3)) {
            case 0:
                _spriteRenderer.color = ColourHelper.RedColour;
                break;
            case 1:
                _spriteRenderer.color = ColourHelper.YellowColour;
                break;
            case 2:
                _spriteRenderer.color = ColourHelper.CyanColour;
                break;
        }

        // Fade in
        SpriteHelper.AnimateFadeAndScale(_spriteRenderer, 1f, true, 0.75f);

        // Start MOVE
        StartMove();
    }


    void Awake() {
        // Get game world
        _gameWorld = FindObjectOfType<GameWorld>();

        // Get object references
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _multiplierHandler = FindObjectOfType<MultiplierHandler>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _armour = GetComponent<Armour>();
        _collider = GetComponent<Collider2D>();

        // GameplayManager
        var game = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (game != null) {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }
    }

    /// <summary>
    /// Reports the kill, spawns the explosion and sound, adds _HitScore, and in surge mode credits
    /// the player's multiplier with 2, then deactivates at once with no fade-out.
    /// </summary>
    private void OnDestroyed() {
        // Send event
        GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.Horde);

        // Explosion effect
        EnemyExplosion.Create(transform, _ExplosionType);

        // Sound effect
        _soundPlayer.Play("AlienoidHit");

        // Score
        if (_scoreHandler != null) {
            _scoreHandler.UpdateScore(_HitScore);
        }

        if (_gameplayManager.IsSurgeMode && _multiplierHandler != null) {
            PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber)
                .CurrentMultiplier.TargetDestroyed(2);
        }

        // Return to pool
        ResetForPool();
    }

    private void StartMove() {
        // The duration comes from the world width converted with the chosen speed, and linear
        // easing keeps the crossing rate constant; on completion the sprite fades out and Teardown
        // pools it after 1.25 seconds.
        _moveTween = transform.DOMove(_targetPosition, _gameWorld.width.ToDurationSpeed(_attackSpeed))
            .SetEase(Ease.Linear)
            .OnComplete(() => {
                // Fade-out then return
                SpriteHelper.AnimateFadeAndScale(_spriteRenderer, 1f, false);
                StartCoroutine(Teardown(1.25f));
            });
    }

    private IEnumerator Teardown(float delaySeconds) {
        yield return new WaitForSeconds(delaySeconds);
        ResetForPool();
    }
}
