/*
 * A chaser enemy that, once launched, aims its Body and Shadow children at the SentinelRender
 * object and sets its Rigidbody2D velocity toward it whenever the target is within
 * DetectionRadius. Movement is re-evaluated after a random pause of 0.25 to 0.75 seconds, and
 * stops when the target leaves range. Launching and exploding both suspend movement and hit
 * reactions. Explode ends the hunter in one of three ways, guarded so only the first request takes
 * effect.
 */
using DG.Tweening;
using UnityEngine;

public class Hunter : MonoBehaviour, IMixerTaggable
{
    public enum HunterExplosionType
    {
        Termination = 1,
        Destroyed = 2,
        Collision = 3
    }

    public int HitScore = 0;
    public int HitAmount = 0;

    private GameObject _body;
    private GameObject _shadow;
    private Rigidbody2D _rigidBody;
    private SentinelRender _sentinel;
    private Animator _animator;
    private SpriteRenderer _renderer;
    private Armour _armour;
    private ScoreHandler _scoreHandler;

    private SoundFxPlayer _soundPlayer;
    private bool _isLaunching = false;
    private bool _isExploding = false;
    private float _LastMoveTime = 0;
    private float _moveRate = 0.75f;
    public float DetectionRadius = 250f;
    public float Speed = 400f;

    public HyperSentinel.Mixer.MixerPlayerStat PlayerStat { get; set; }
    
    /// <summary>
    /// Each read returns a new random interval, which is stored in _moveRate after every move or
    /// stop.
    /// </summary>
    private float MoveRate
    {
        get { return Random.Range(0.25f, 0.75f); }
    }

    private bool HasLastMoveTimeElapsed
    {
        get
        {
            // A _LastMoveTime of zero means no pending move, so the next Update re-evaluates at
            // once; MoveStop resets it to zero so range is checked every frame while the target is
            // away.
            if (_LastMoveTime == 0f)
            {
                return true;
            }
            if (Time.time - _LastMoveTime > _moveRate)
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
            if (_renderer == null || _sentinel == null)
                return false;
            return SpriteHelper.DistanceToLocation(_renderer.transform, _sentinel.transform.position) < DetectionRadius;
        }
    }
    public bool IsDestroyed
    {
        get { return _armour.destroyed; }
    }
    public bool IsInMotion
    {
        // False during the one-second launch and from the moment Explode runs, so Update and
        // OnTakeDamage do nothing then.
        get { return !_isExploding && !_isLaunching;  }
    }

    private void Awake()
    {
        // Only direct children are searched, by exact name; a missing Body or Shadow just skips
        // that rotation.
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
        _rigidBody = GetComponent<Rigidbody2D>();
        _sentinel = FindObjectOfType<SentinelRender>();
        _animator = GetComponent<Animator>();
        _renderer = GetComponent<SpriteRenderer>();
        // GetComponentInParent also checks this object, so the Armour may sit here or on an
        // ancestor.
        _armour = GetComponentInParent<Armour>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _scoreHandler = FindObjectOfType<ScoreHandler>();
    }

    private void Start()
    {
        _isExploding = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsInMotion)
            return;
        
        if (HasLastMoveTimeElapsed)
        {
            if (IsInDetectionRadius)
            {
                RotateToLocation(_sentinel.transform.position);
                MoveToLocation(_sentinel.transform.position);
            }
            else
            {
                MoveStop();
            }
        }
    }

    private void RotateToLocation(Vector3 toLocation)
    {
        if (_body != null)
        {
            SpriteHelper.RotateToLocationTween(_body.transform, toLocation, 0.3f);
        }
        if (_shadow != null)
        {
            SpriteHelper.RotateToLocationTween(_shadow.transform, toLocation, 0.3f);
        }
    }

    private void MoveToLocation(Vector3 toLocation)
    {
        var distance = (toLocation - transform.position).magnitude;
        // Speed grows with distance: at 150 units with DetectionRadius 250 and Speed 400 the base
        // is 300 / 187.5 × 400 = 640, which the random factor scales to between 480 and 800.
        var speed = (distance * 2) / (DetectionRadius * 0.75f) * Speed * Random.Range(0.75f, 1.25f);
        _rigidBody.velocity = (toLocation - transform.position).normalized * speed;
        _LastMoveTime = Time.time;

        _moveRate = MoveRate;
    }

    private void MoveStop()
    {
        if (_rigidBody.velocity.magnitude != 0)
        {
            _rigidBody.velocity = new Vector3(0, 0, 0);
        }
        _LastMoveTime = 0;
        _moveRate = MoveRate;
    }

    private void OnTakeDamage()
    {
        if (!IsInMotion)
            return;
        
        _animator.SetTrigger("HunterHit");
    }

    private void OnDestroyed()
    {
        HSGlobals.GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.Hunter);

        Explode(Hunter.HunterExplosionType.Destroyed);
    }
    
    public void Launch()
    {
        _isLaunching = true;

        // The sprite starts invisible and fades in; a delayed call clears _isLaunching after one
        // second, ending the pause on movement and hit reactions.
        SpriteHelper.SetAlpha(_renderer, 0f);
        SpriteHelper.AnimateFadeInFromScale(_renderer, 1f, 0.75f);

        DOVirtual.DelayedCall(1f, () =>
        {
            _isLaunching = false;
        });
    }

    public void Explode(HunterExplosionType explosionType)
    {
        if (_isExploding)
            return;

        _isExploding = true;

        switch (explosionType)
        {
            case HunterExplosionType.Termination:

                // Termination: a circle explosion, no score, and immediate removal, as HunterDoor
                // requests when its open time runs out.
                GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.Circle, false);

                Destroy(gameObject);

                break;
            case HunterExplosionType.Destroyed:

                // Destroyed: red star explosion and sound, with HitScore added before removal.
                EnemyExplosion.Create(transform, EnemyExplosion.EnemyExplosionTypes.StarRed);
                _soundPlayer.Play("Explosion5");

                if (_scoreHandler != null)
                {
                    _scoreHandler.UpdateScore(HitScore, false);
                }

                Destroy(gameObject);

                break;
            case HunterExplosionType.Collision:

                // Collision: the object stays alive but hidden while the detonation bursts play;
                // DetonateHunter removes it later.
                _soundPlayer.Play("ExplosionHunter");

                DetonateHunter();
                
                break;
        }
    }
    
    private void DetonateHunter()
    {
        // Zero scale hides the hunter at once; the two bursts start at 0.1 and 0.25 seconds and
        // each lasts one second, so both end by 1.25 seconds, before the two-second delayed
        // Destroy that would stop their coroutines.
        transform.localScale = new Vector3(0, 0, 0);

        var interval = 0.15f;
        var timer = 0.1f;

        for(int i = 0; i < 2; i++){
            StartCoroutine(AnimateDetonationExplosion(timer));
            timer += interval;
        }

        DOVirtual.DelayedCall(2f, () =>
        {
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        });
    }
    
    private System.Collections.IEnumerator AnimateDetonationExplosion(float delay){
        yield return new WaitForSeconds(delay);

        var explosionObject = GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.HunterHit, true);
        // The burst is parented to a new object scaled 1.5 so the effect appears half again as
        // large; destroying that parent after one second removes the burst with it.
        GameObject parentScaleObject = new GameObject();
        parentScaleObject.name = "ExplosionParentScaler";

        parentScaleObject.transform.position = explosionObject.transform.position;

        parentScaleObject.transform.localScale = new Vector2(1.5f, 1.5f);
        explosionObject.transform.parent = parentScaleObject.transform;
        explosionObject.transform.localPosition = new Vector2(0, 0);

        parentScaleObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        if (parentScaleObject != null)
        {
            Destroy(parentScaleObject);
        }
    }

}
