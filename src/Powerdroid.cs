using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HSGlobals;
using HyperSentinel.Mixer;

// A droid the ship collects by touching it. Collected, it rides on the ship as an attachment (a
// Powerdroid child of the ship, which SentinelRender removes); uncollected, it hovers unless
// Stationary and vanishes once its timeout passes. Only the ArcStreamer has a weapon: it fires
// ArcStreamerLazers from its pool while attached and the ship fires.
public class Powerdroid : MonoBehaviour, IMixerTaggable
{
    private const float FireRate = 0.2f;
    private const float LazerSpeed = 400f;
    private const float AttachSpacing = 12f;

    public GameGlobals.PowerdroidTypes PowerdroidType;
    public bool Stationary;

    private PoolBuilder _lazerPool;
    private float _timeoutTime;
    private float _lastFireTime;

    public MixerPlayerStat PlayerStat { get; set; }

    public void SetTimeout(float seconds)
    {
        _timeoutTime = Time.time + seconds;
    }

    // A type that no droid in the scene, free or attached, has yet; None once all are taken.
    public static GameGlobals.PowerdroidTypes GetAvailableType()
    {
        var free = new List<GameGlobals.PowerdroidTypes>((GameGlobals.PowerdroidTypes[])System.Enum.GetValues(typeof(GameGlobals.PowerdroidTypes)));
        free.Remove(GameGlobals.PowerdroidTypes.None);
        foreach (Powerdroid droid in FindObjectsOfType<Powerdroid>())
        {
            free.Remove(droid.PowerdroidType);
        }
        return free.Count == 0 ? GameGlobals.PowerdroidTypes.None : free[Random.Range(0, free.Count)];
    }

    void Awake()
    {
        // AttackDirector looks for a droid in the scene by this exact name.
        name = "Powerdroid";
        _lazerPool = GetComponent<PoolBuilder>();
    }

    void Update()
    {
        SentinelRender ship = transform.parent != null ? transform.parent.GetComponent<SentinelRender>() : null;
        if (ship != null)
        {
            Fire(ship);
        }
        else if (_timeoutTime > 0f && Time.time > _timeoutTime)
        {
            Destroy(gameObject);
        }
        else if (!Stationary)
        {
            // Bobs two units up and down.
            transform.localPosition += Vector3.up * (Mathf.Cos(Time.time * 3f) * 6f * Time.deltaTime);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        SentinelRender ship = other.GetComponentInParent<SentinelRender>();
        if (ship == null || transform.parent == ship.transform)
        {
            return;
        }
        // Hung under a formation, it is the director's droid: let it go first, or the formation's
        // end would take it back off the ship.
        AttackDirector director = FindObjectOfType<AttackDirector>();
        if (director != null && GetComponentInParent<Formation>() != null)
        {
            director.DetachPowerdroid();
        }
        // Slots alternate below and above the ship, further out each pair.
        int slot = ship.GetComponentsInChildren<Powerdroid>().Length + 1;
        transform.SetParent(ship.transform, false);
        transform.localPosition = new Vector3(0f, AttachSpacing * ((slot + 1) / 2) * (slot % 2 == 1 ? -1f : 1f), 0f);
    }

    private void Fire(SentinelRender ship)
    {
        SentinelActions actions = ship.GetComponent<SentinelActions>();
        if (PowerdroidType != GameGlobals.PowerdroidTypes.ArcStreamer || _lazerPool == null || actions == null
            || !actions.isFiring || Time.time - _lastFireTime < FireRate)
        {
            return;
        }
        GameObject lazerObject = _lazerPool.GetObjectFromPool();
        if (lazerObject == null)
        {
            return;
        }
        _lastFireTime = Time.time;
        SentinelMotion motion = ship.GetComponent<SentinelMotion>();
        float ahead = motion != null && motion.CurrentDirection == SentinelMotion.Direction.Left ? -1f : 1f;
        lazerObject.transform.position = transform.position;
        Rigidbody2D body = lazerObject.GetComponent<Rigidbody2D>();
        if (body != null)
        {
            body.velocity = new Vector2(ahead * LazerSpeed, 0f);
        }
        ArcStreamerLazer lazer = lazerObject.GetComponent<ArcStreamerLazer>();
        lazer.Fire();
        StartCoroutine(Recycle(lazer));
    }

    // The lazer's detonation animation returns it to the pool; this returns one that never got there.
    private IEnumerator Recycle(ArcStreamerLazer lazer)
    {
        yield return new WaitForSeconds(lazer.LifeSpan + 0.5f);
        if (lazer != null && !lazer.IsAvailable)
        {
            lazer.ResetForPool();
        }
    }
}
