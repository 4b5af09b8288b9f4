/*
 * Moves a drifting enemy steered from outside: DirectionInput stores a direction. Each physics
 * step clamps the position to a widened world rectangle, turns the body and shadow toward that
 * direction and sets the rigidbody velocity from it. Damage flashes a colour mask for 0.2 seconds.
 * Destruction waits half a second, then spawns a red star explosion, plays a sound and destroys
 * the object. _isExploding guards the damage and destruction paths, so the explosion starts once
 * and later hits are ignored.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

// ==========================================
// <summary>
//     Class:  Mixeroid.
//
//     Description:  Implements the logic for the Mixeroid enemy.
//     These guys come in singles or slightly larger groups.
//     Their movement is simple - they fly around the game world.
//     They don't shoot back. They drift.
//
//
//     object = Mixeroid
//
// </summary>
// ==========================================
public class Mixeroid : MonoBehaviour
{
    public float Speed = 250f;

    /// <summary>
    /// Keeps its last value until DirectionInput is called again; zero leaves rotation and velocity
    /// as they were, so the enemy coasts at its last velocity.
    /// </summary>
    private Vector2 _directionInput = Vector2.zero;

    private GameObject _body;
    private GameObject _shadow;
    private GameWorld _gameWorld;
    private Rigidbody2D _rigidBody;
    private SentinelRender _sentinel;
    private Armour _armour;
    private SoundFxPlayer _soundPlayer;
    private _2dxFX_Color _colourMask;
    private SpriteRenderer _spriteRenderer;
    /// <summary>
    /// Set by OnDestroyed or Terminate before exploding; it blocks hit flashes and repeat
    /// explosions.
    /// </summary>
    private bool _isExploding;

    // ------------------------------------------
    // IsDestroyed
    // ------------------------------------------
    public bool IsDestroyed
    {
        get { return _armour.destroyed; }
    }

    // ------------------------------------------
    // IsInMotion
    // ------------------------------------------
    public bool IsInMotion
    {
        // Reports false once exploding, even if the rigidbody still moves.
        get { return (_rigidBody.velocity.magnitude != 0f && !_isExploding); }
    }

    // ------------------------------------------
    // IsVisible
    // ------------------------------------------
    public bool IsVisible
    {
        get { return _spriteRenderer.isVisible; }
    }

    // ------------------------------------------
    // DirectionInput
    // ------------------------------------------
    public void DirectionInput(Vector2 direction)
    {
        _directionInput = direction;
    }

    // ------------------------------------------
    // Awake
    // ------------------------------------------
    private void Awake()
    {
        // Only direct children are searched, by exact name; later lines need a Body child.
        foreach (Transform child in transform)
        {
            if (child.name == "Body")
            {
                _body = child.gameObject;
            }

            if (child.name == "Shadow")
            {
                _shadow = child.gameObject;
            }
        }

        _gameWorld = FindObjectOfType<GameWorld>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _sentinel = FindObjectOfType<SentinelRender>();
        _rigidBody = GetComponent<Rigidbody2D>();
        _armour = GetComponent<Armour>();

        // Both components are read from Body, not from this object.
        _colourMask = _body.GetComponent<_2dxFX_Color>();
        _spriteRenderer = _body.GetComponent<SpriteRenderer>();
    }

    // ------------------------------------------
    // Start
    // ------------------------------------------
    private void Start()
    {
        _isExploding = false;
    }

    // ------------------------------------------
    // Update
    // ------------------------------------------
    private void Update()
    {
        if (Time.timeScale == 0f)
            return;

        if (_isExploding)
            return;
    }

    // ------------------------------------------
    // FixedUpdate
    // ------------------------------------------
    private void FixedUpdate()
    {
        // Clamping runs before the new velocity is set, so the position is corrected every physics
        // step while the velocity may keep pushing outward.
        CheckWorldBounds();

        if (_directionInput != Vector2.zero)
        {
            RotateToDirection(_directionInput);
        }

        if (_directionInput != Vector2.zero)
        {
            MoveToDirection(_directionInput);
        }
    }

    // ------------------------------------------
    // CheckWorldBounds
    // ------------------------------------------
    private void CheckWorldBounds()
    {
        // Allowed overshoot past the world edge: 75 units sideways and 10 vertically, e.g.
        // minBounds.x = 0 keeps x at or above -75.
        float horizontalOffset = 75f;
        float verticalOffset = 10f;

        Vector3 position = transform.position;

        if (position.x < _gameWorld.minBounds.x - horizontalOffset)
        {
            position.x = _gameWorld.minBounds.x - horizontalOffset;
        }

        if (position.x > _gameWorld.maxBounds.x + horizontalOffset)
        {
            position.x = _gameWorld.maxBounds.x + horizontalOffset;
        }

        if (position.y < _gameWorld.minBounds.y - verticalOffset)
        {
            position.y = _gameWorld.minBounds.y - verticalOffset;
        }

        if (position.y > _gameWorld.maxBounds.y + verticalOffset)
        {
            position.y = _gameWorld.maxBounds.y + verticalOffset;
        }

        // Writes the transform directly and leaves the rigidbody velocity unchanged.
        transform.position = position;
    }

    // ------------------------------------------
    // RotateToDirection
    // ------------------------------------------
    private void RotateToDirection(Vector2 toDirection)
    {
        if (_body != null)
        {
            SpriteHelper.RotateToInput(_body.transform, toDirection, Time.fixedDeltaTime, 45f, 0f);
        }

        if (_shadow != null)
        {
            // Turning is done on Body; the shadow then copies the body's new rotation so the two
            // stay aligned.
            _shadow.transform.rotation = _body.transform.rotation;
        }
    }

    // ------------------------------------------
    // MoveToDirection
    // -------------------------------------------
    private void MoveToDirection(Vector3 toDirection)
    {
        // The direction is not normalised: (1, 0) gives 250 units/s at the default Speed, while
        // (1, 1) gives about 354.
        _rigidBody.velocity = toDirection * Speed;
    }

    // ------------------------------------------
    // OnTakeDamage
    // ------------------------------------------
    private void OnTakeDamage()
    {
        if (_isExploding)
            return;

        // The thud plays at once; the flash runs as a coroutine.
        _soundPlayer.Play("Thud", 0f);
        StartCoroutine(AnimateHit(0.2f));
    }

    // ------------------------------------------
    // OnDestroyed
    // ------------------------------------------
    private void OnDestroyed()
    {
        if (_isExploding)
            return;

        // The flag is set before Explode, so damage during the half-second delay is ignored.
        _isExploding = true;
        Explode();
    }

    // ------------------------------------------
    // AnimateHit
    // ------------------------------------------
    private IEnumerator AnimateHit(float animTime)
    {
        if (_colourMask == null)
        {
            // One retry after the end of the frame, in case the mask component was not there in
            // Awake; if it is still missing, no flash plays.
            yield return new WaitForEndOfFrame();
            _colourMask = _body.GetComponent<_2dxFX_Color>();
        }
        if (_colourMask == null)
        {
            yield break;
        }

        // The mask is enabled for animTime seconds, then disabled again.
        _colourMask.enabled = true;
        yield return new WaitForSeconds(animTime);
        _colourMask.enabled = false;
    }

    // ------------------------------------------
    // Explode
    // ------------------------------------------
    public void Explode()
    {
        // Kill after time.
        DOVirtual.DelayedCall(0.5f, () => AnimateExplosionEnd(), true);
    }

    // ------------------------------------------
    // Terminate
    // ------------------------------------------
    private void Terminate()
    {
        // Same guard as OnDestroyed, but this path explodes at once without the half-second delay.
        if (_isExploding)
            return;

        _isExploding = true;
        AnimateExplosionEnd();
    }

    // ------------------------------------------
    // AnimateExplosionEnd
    // ------------------------------------------
    private void AnimateExplosionEnd()
    {
        EnemyExplosion.Create(transform, EnemyExplosion.EnemyExplosionTypes.StarRed);

        _soundPlayer.Play("ExplosionTechno", 0f);

        // The explosion effect is created from this transform before the object is destroyed.
        Destroy(gameObject);
    }
}
