using UnityEngine;
using HSGlobals;

/// <summary>
/// The ship's gun. SentinelMotion calls Fire() every frame the fire button is held, so the gun
/// keeps its own rate. Shots come from the child "ShotPooler" when there is one, else from
/// _ShotPrefab (or a bare shot), and fly ahead the way the ship faces.
/// </summary>
public class WeaponControl : MonoBehaviour
{
    private const float FireInterval = 0.12f;
    private const float ShotSpeed = 600f;
    private const float ShotLifetime = 0.6f;

    public GameObject _ShotPrefab;

    private SentinelMotion _motion;
    private GameplayManager _gameplayManager;
    private PoolBuilder _shotPool;
    private float _nextFireTime;

    void Awake()
    {
        _motion = GetComponent<SentinelMotion>();

        Transform pooler = transform.Find("ShotPooler");
        if (pooler != null)
        {
            _shotPool = pooler.GetComponent<PoolBuilder>();
        }

        GameObject game = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }
    }

    public void Fire()
    {
        if (Time.time < _nextFireTime || (_gameplayManager != null && !_gameplayManager.IsUnderPlayerControl))
        {
            return;
        }

        // An exhausted pool gives null: no shot this frame.
        GameObject shotObject = _shotPool != null ? _shotPool.GetObjectFromPool() : NewShot();
        if (shotObject == null)
        {
            return;
        }

        _nextFireTime = Time.time + FireInterval;

        Shot shot = shotObject.GetComponent<Shot>();
        if (shot == null)
        {
            shot = shotObject.AddComponent<Shot>();
        }

        float direction = _motion.CurrentDirection == SentinelMotion.Direction.Right ? 1f : -1f;
        shot.Launch(transform.position, new Vector3(direction * ShotSpeed, 0f, 0f), _shotPool != null);
        AudioUtils.GetSoundFxPlayer().Play("Lazer2");
    }

    private GameObject NewShot()
    {
        if (_ShotPrefab != null)
        {
            return Instantiate(_ShotPrefab);
        }

        GameObject shotObject = new GameObject("SentinelShot");
        shotObject.AddComponent<SpriteRenderer>().color = ColourHelper.CyanColour;
        BoxCollider2D box = shotObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(12f, 3f);
        box.isTrigger = true;
        return shotObject;
    }

    /// <summary>
    /// One shot in flight. Like ArcStreamerLazer: an Alienoid takes a hit, Armour one damage,
    /// solid scenery stops it; it ends there or when its time is up.
    /// </summary>
    private class Shot : MonoBehaviour
    {
        private float _endTime;
        private bool _pooled;
        private bool _spent;

        public void Launch(Vector3 from, Vector3 velocity, bool pooled)
        {
            transform.position = from;
            // Trigger messages need a body on one side, and ground targets have none.
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if (body == null)
            {
                body = gameObject.AddComponent<Rigidbody2D>();
            }
            body.isKinematic = true;
            body.velocity = velocity;
            _endTime = Time.time + ShotLifetime;
            _pooled = pooled;
            _spent = false;

            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.flipX = velocity.x < 0f;
            }
        }

        void Update()
        {
            if (Time.time >= _endTime)
            {
                Remove();
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // A shot touching two things in one step hits only the first.
            if (_spent)
            {
                return;
            }

            Alienoid alienoid = other.GetComponent<Alienoid>();
            Armour armour = other.GetComponent<Armour>();
            SolidObject solid = other.GetComponent<SolidObject>();

            if (alienoid != null)
            {
                alienoid.Hit();
            }
            else if (armour != null)
            {
                // Wrecks no longer stop shots.
                if (armour.destroyed)
                {
                    return;
                }
                armour.TakeDamage(1);
            }
            else if (solid != null)
            {
                Debug.Log(other.name + " blocks a shot");
                solid.PlayCollisionSfx();
                solid.AnimateHitParticles(transform.position, ColourHelper.WhiteColour);
            }
            else
            {
                return;
            }

            Remove();
        }

        // A pooled shot is deactivated, which returns it to its pool.
        private void Remove()
        {
            _spent = true;
            if (_pooled)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
