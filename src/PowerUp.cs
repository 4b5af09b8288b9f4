/*
 * This is a pickup collected on its first trigger contact with an object under a SentinelRender,
 * once AllowCollectionDelay has passed since Awake. It then applies its Kind's effect and destroys
 * itself: score through ScoreHandler, energy refilled with the gauge redrawn, ten seconds'
 * invincibility, or a smart bomb. Update first removes a pickup whose timeout has passed. Only
 * bouncing pickups then apply gravity and reverse at the world's vertical bounds. Spawners set the
 * score, the starting impulse and the timeout through the public setters.
 */
using UnityEngine;
using DG.Tweening;
using HSGlobals;

// A pickup the ship collects by touching it; Kind says what it gives. A bouncing one falls and
// bounces within the world's height; a timed one vanishes uncollected.
public class PowerUp : MonoBehaviour, IPowerUpBehaviour, IMixerTaggable
{
    public enum PowerUpKind { Score, Energy, Invincible, SmartBomb }

    private const int FullEnergy = 10;
    private const float InvincibleDuration = 10f;
    private const float Gravity = 60f;
    private const float Bounciness = 0.8f;

    public PowerUpKind Kind;
    public int Score = 200;
    public GameObject SmartBombPrefab;
    public bool BouncingPowerUp;
    public float AllowCollectionDelay;

    private GameWorld _gameWorld;
    private Vector2 _velocity;
    private float _spawnTime;
    private float _timeoutTime;
    private bool _collected;

    public HyperSentinel.Mixer.MixerPlayerStat PlayerStat { get; set; }

    public void SetBouncingScore200()
    {
        Score = 200;
    }

    public void SetBouncingScore1000()
    {
        Score = 1000;
    }

    // valueLevel is the boss's damage in tenths.
    public void SetBossRunBouncingScore(int valueLevel)
    {
        // A valueLevel of 7 gives 700 points.
        Score = valueLevel * 100;
    }

    // One physics step's push on a unit mass: up to sideways either way, half to all of upward.
    public void ApplyImpulse(float sideways, float upward)
    {
        // With sideways 1000, upward 2000 and a 0.02 s physics step, this gives x in -20..20 and y
        // in 20..40 units per second.
        _velocity = new Vector2(Random.Range(-sideways, sideways), Random.Range(upward * 0.5f, upward)) * Time.fixedDeltaTime;
    }

    public void SetTimeout(float seconds)
    {
        // _timeoutTime stays 0 unless this is called, and Update skips the check at 0, so an
        // untimed pickup never expires.
        _timeoutTime = Time.time + seconds;
    }

    // A still pickup pulses.
    public void Animate()
    {
        transform.DOScale(transform.localScale * 1.25f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    void Awake()
    {
        _gameWorld = FindObjectOfType<GameWorld>();
        _spawnTime = Time.time;
    }

    void Update()
    {
        if (_timeoutTime > 0f && Time.time > _timeoutTime)
        {
            Debug.Log(name + " timed out");
            Destroy(gameObject);
            return;
        }
        if (!BouncingPowerUp)
        {
            return;
        }
        // Gravity lowers the vertical speed by 60 units per second each second before the position
        // moves.
        _velocity.y -= Gravity * Time.deltaTime;
        Vector3 position = transform.position + (Vector3)(_velocity * Time.deltaTime);
        // The pickup bounces only when it is past a bound and still moving outward, so one already
        // heading back is not flipped again next frame.
        if (_gameWorld != null && (position.y < _gameWorld.minBounds.y && _velocity.y < 0f || position.y > _gameWorld.maxBounds.y && _velocity.y > 0f))
        {
            // Each bounce keeps 80% of the speed, so -50 becomes 40.
            _velocity.y = -_velocity.y * Bounciness;
        }
        transform.position = position;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        SentinelRender ship = other.GetComponentInParent<SentinelRender>();
        // _collected stops a second contact from applying the effect twice, because Destroy takes
        // effect only at the end of the frame.
        if (ship == null || _collected || Time.time < _spawnTime + AllowCollectionDelay)
        {
            return;
        }
        _collected = true;
        Debug.Log("Collected " + name);
        switch (Kind)
        {
            case PowerUpKind.Score:
                ScoreHandler scoreHandler = FindObjectOfType<ScoreHandler>();
                if (scoreHandler != null)
                {
                    scoreHandler.UpdateScore(Score, false);
                }
                break;
            case PowerUpKind.Energy:
                // Energy is set rather than added: it becomes 10 whatever it was before.
                PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentEnergy = FullEnergy;
                EnergyGauge energyGauge = FindObjectOfType<EnergyGauge>();
                if (energyGauge != null)
                {
                    energyGauge.DrawEnergyGauge();
                }
                break;
            case PowerUpKind.Invincible:
                SentinelCollider shipCollider = ship.GetComponent<SentinelCollider>();
                if (shipCollider != null)
                {
                    shipCollider.MakeInvincible(InvincibleDuration, true);
                }
                break;
            case PowerUpKind.SmartBomb:
                DetonateSmartBomb(ship);
                break;
        }
        // Every Kind ends here, so a pickup is removed once collected.
        Destroy(gameObject);
    }

    // Damages every SmartBombDamage in the camera's view; collected during a wave clear, it ends it.
    private void DetonateSmartBomb(SentinelRender ship)
    {
        if (SmartBombPrefab != null)
        {
            SentinelMotion motion = ship.GetComponent<SentinelMotion>();
            GameObject bomb = Instantiate(SmartBombPrefab, ship.transform.position, Quaternion.identity);
            // The bomb animation faces left only when the ship's SentinelMotion is moving left,
            // and right otherwise.
            bomb.GetComponentInChildren<SmartBomb>().Animate(motion != null && motion.CurrentDirection == SentinelMotion.Direction.Left
                ? GameGlobals.HorizontalDirection.Left : GameGlobals.HorizontalDirection.Right);
        }
        Bounds view = CameraHelper.SceneCameraBounds;
        foreach (SmartBombDamage target in FindObjectsOfType<SmartBombDamage>())
        {
            Vector3 offset = target.transform.position - view.center;
            // A target counts when its x and y lie within the camera bounds' box; z is ignored.
            if (Mathf.Abs(offset.x) <= view.extents.x && Mathf.Abs(offset.y) <= view.extents.y)
            {
                target.TakeDamage();
            }
        }
        if (SurgeManager.instance != null && SurgeManager.instance.IsWaveClearTime)
        {
            SurgeManager.instance.WaveClearCompleted(true);
        }
    }
}
