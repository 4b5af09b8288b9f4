/*
 * A single enemy inside a formation. Each frame it steps its local position toward
 * formationTargetPosition, which Formation sets. It fires a pooled laser when its fire interval
 * has elapsed and the sentinel is close and on the side it faces. CheckDirection flips its sprites
 * and headlights to match the formation's heading. Explode spawns effects, optionally adds score,
 * and destroys the object.
 */
using UnityEngine;
using DG.Tweening;

public class Enemy : MonoBehaviour
{
	public Vector2 formationTargetPosition { get; set; }
	public int _HitScore;
    public float _fireRate = 0.25f;
    public float _detectionRadius = 50.0f;
    public float _FormationSpeed = 500.0f;
    public EnemyExplosion.EnemyExplosionTypes _ExplosionType;

    private SoundFxPlayer _soundPlayer;
	private SpriteRenderer _bodyRenderer;
	private SpriteRenderer _shadowRenderer;
    private SentinelRender _sentinel;
    private Animator _animator;
    private Light[] _headlights;
    private GameplayManager _gameplayManager;
	private ScoreHandler _scoreHandler;
    private MultiplierHandler _multiplierHandler;
    private PoolBuilder _lazerPool;
    private bool _isRotating;

    /// <summary>
    /// Time of the last shot; 0 means it has never fired, so the first shot is not delayed.
    /// </summary>
    private float _LastFireTime;
    private bool HasLastFireTimeElapsed
    {
        get
        {
			if (_LastFireTime == 0.0f)
            { 
				return true;
            }
			// Strictly more than _fireRate must pass. With a rate of 0.25 and a last shot at 10.0,
			// the next shot comes only after 10.25.
			if ((Time.time - _LastFireTime) > _fireRate)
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
            if(_bodyRenderer == null || _sentinel == null)
            {
                return false;
            }
			bool hasTargetInDetectionRadius = false;
			if (SpriteHelper.DistanceToLocation (_bodyRenderer.transform, _sentinel.transform.position) < _detectionRadius)
            {
				// flipX means facing negative x, matching Fire's direction, so only a sentinel in
				// front counts.
				if (_bodyRenderer.flipX)
                {
					hasTargetInDetectionRadius = _sentinel.transform.position.x < _bodyRenderer.transform.position.x;
                }
                else
                {
					hasTargetInDetectionRadius = _sentinel.transform.position.x > _bodyRenderer.transform.position.x;
                }
            }
			return hasTargetInDetectionRadius;
        }
    }

    public void CheckDirection(Vector2 ownerFormationEndPosition)
    {
        // Targets at negative x face the enemy left. Sprites and headlights change only when the
        // facing actually differs.
        if (ownerFormationEndPosition.x < 0)
        {
            if (_bodyRenderer.flipX == false)
            {
                _bodyRenderer.flipX = true;
                _shadowRenderer.flipX = true;

                foreach (Light headlight in _headlights)
                {
                    // Headlights point along -x when facing left and +x when facing right, by
                    // rotating ±90° about y.
                    headlight.transform.localRotation = Quaternion.Euler(0, -90, 0);
                }
            }
        }
        else
        {
            if (_bodyRenderer.flipX == true)
            {
                _bodyRenderer.flipX = false;
                _shadowRenderer.flipX = false;

                foreach (Light headlight in _headlights)
                {
                    headlight.transform.localRotation = Quaternion.Euler(0, 90, 0);
                }
            }
        }
    }

    public void Explode(bool updateScore)
    {
        EnemyExplosion.Create(transform, _ExplosionType);
        _soundPlayer.Play("Explosion8");

        if (updateScore)
        {
            if (_scoreHandler != null)
            {
                _scoreHandler.UpdateScore(_HitScore);
            }

            // The multiplier is credited only in surge mode and only if a MultiplierHandler exists
            // in the scene.
            if(_gameplayManager.IsSurgeMode)
            {
                if (_multiplierHandler != null)
                {
                    PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(2);
                }
            }
        }

        Explodable explodableBody = null;
        if (_bodyRenderer != null)
        {
            explodableBody = _bodyRenderer.transform.GetComponent<Explodable>();
        }
        if (explodableBody != null)
        {
            explodableBody.explode(true, true);
        }
        Destroy(gameObject);
    }

    //==========================================================

    private void Awake()
	{
		// Only direct children named exactly "Body" or "Shadow" are found; without them, facing
		// and firing code meets null renderers.
		foreach (Transform child in transform)
		{
			if (child.name == "Body")
			{
				_bodyRenderer = child.gameObject.GetComponent<SpriteRenderer>();
			}
			if (child.name == "Shadow")
			{
				_shadowRenderer = child.gameObject.GetComponent<SpriteRenderer>();
			}
		}
        GameObject gameHandler = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (gameHandler != null)
        {
            _gameplayManager = gameHandler.GetComponent<GameplayManager>();
        }

        _soundPlayer = AudioUtils.GetSoundFxPlayer();

        _scoreHandler = (ScoreHandler)FindObjectOfType(typeof(ScoreHandler));
        _multiplierHandler = (MultiplierHandler)FindObjectOfType(typeof(MultiplierHandler));
        _sentinel = (SentinelRender)FindObjectOfType(typeof(SentinelRender));
        _animator = GetComponent<Animator>();
        _headlights = GetComponentsInChildren<Light>();

        _lazerPool = GetComponent<PoolBuilder>();
    }

    private void OnTakeDamage()
    {
		// The flash plays on every hit, but a new 360° spin starts only after the previous one's
		// OnComplete clears _isRotating.
		_animator.SetTrigger("HitFlash");
        if (_isRotating)
        {
            return;
        }

        _shadowRenderer.transform.DOLocalRotate(new Vector3(0, 0, 360), 0.5f, RotateMode.LocalAxisAdd);
        _bodyRenderer.transform.DOLocalRotate(new Vector3(0, 0, 360), 0.5f, RotateMode.LocalAxisAdd).OnComplete(() => {
            _isRotating = false;
        });
        _isRotating = true;
    }

    private void OnDestroyed()
    {
        Explode(true);
    }

    private void Update()
	{
        Vector2 localPos = transform.localPosition;
        // Works in local space, so the formation's own tween moves the enemy, and this adds
        // movement toward its slot.
        Vector2 direction = formationTargetPosition - (Vector2)transform.localPosition;

        float distance = direction.magnitude;
        float step = _FormationSpeed * Time.smoothDeltaTime;
        // Clamping to the remaining distance stops overshoot. At speed 500 and a frame of 0.02 s
        // the step is 10, but with 4 units left it moves 4.
        step = Mathf.Min(step, distance);
        localPos += direction.normalized * step;
        transform.localPosition = localPos;

		if (HasLastFireTimeElapsed && IsInDetectionRadius)
		{
			Fire();
		}
	}

    //==========================================================

    private void Fire()
	{
        if (_lazerPool == null)
        {
            return;
        }
        if (_lazerPool._poolSize == 0)
        {
            return;
        }
        if (!_lazerPool.IsAnyAvailable)
        {
            return;
        }

        // The fire time is stamped only after the pool checks pass, so an empty pool retries on
        // the next frame.
        _LastFireTime = Time.time;
		GameObject lazer = _lazerPool.GetObjectFromPool ();

        if (lazer != null)
        {
			EnemyFire fire = (EnemyFire)lazer.GetComponent (typeof(EnemyFire));
			if (fire != null)
			{
                float posY = transform.position.y;
                float posX = transform.position.x;
                float posZ = transform.position.z;
                
                if (_bodyRenderer.flipX)
                {
                    // The laser spawns half the body's width plus 2 units ahead of centre;
                    // extents.x 3 gives 5 units.
                    posX -= _bodyRenderer.bounds.extents.x + 2;
                } else
                {
                    posX += _bodyRenderer.bounds.extents.x + 2;
                }

                Vector3 lazerPos = new Vector3(posX, posY, posZ);
                lazer.transform.position = lazerPos;
                _soundPlayer.Play("Lazer3");

				Vector3 direction;
				if (_bodyRenderer.flipX)
                {
					direction = new Vector3(-1.0f, 0.0f);
                }
                else
                {
					direction = new Vector3 (1.0f, 0.0f);
				}
				fire.Fire (direction);
			}
		}
	}
}
