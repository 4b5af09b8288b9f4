/*
 * Fires a pooled "Fire-Flesh" projectile from a worm segment in a random direction, but only while
 * the segment is in its Body state and the pool has a free object; each Fire call's time is
 * recorded so callers can space shots by FireRate.
 */
using UnityEngine;

public class PythargFlesh : MonoBehaviour
{
    public float FireRate = 0.25f;

    private PoolBuilder _fleshPool;
    private PythargSegment _pythargSegment;

    private float _LastFireTime;
    public bool HasLastFireTimeElapsed
    {
        get
        {
            // Zero means Fire has never been called, so the first shot is always allowed;
            // otherwise more than FireRate seconds must have passed, e.g. 0.3 s since the last
            // call passes the default 0.25.
            if (_LastFireTime == 0f)
                return true;

            if ((Time.time - _LastFireTime) > FireRate)
                return true;

            return false;
        }
    }
    // ------------------------------------------
    private void Awake()
    {
        _pythargSegment = GetComponent<PythargSegment>();

        PoolBuilder[] poolBuilders = GetComponents<PoolBuilder>();
        foreach (PoolBuilder pool in poolBuilders)
        {
            // Matched by the pooled prefab's exact name; if several match, the last one wins.
            if (pool._poolabeGameObject.name == "Fire-Flesh")
            {
                _fleshPool = pool;
            }
        }
    }

    // ------------------------------------------
    // Fire
    // ------------------------------------------
    public void Fire()
    {
        // The time below is recorded even when AnimateFire fires nothing.
        AnimateFire();

        // Cache time to stagger firing.
        _LastFireTime = Time.time;
    }

    // ------------------------------------------
    // AnimateFire
    // ------------------------------------------
    private void AnimateFire()
    {
        if (_fleshPool == null)
            return;

        if (_fleshPool._poolSize == 0)
            return;

        if (!_fleshPool.IsAnyAvailable)
            return;

        if (_pythargSegment.CurrentSegmentState != PythargSegment.SegmentState.Body)
            return;

        FireLazer();
    }

    // ------------------------------------------
    // FireLazer
    // ------------------------------------------
    private void FireLazer()
    {
        GameObject firedFleshObject = _fleshPool.GetObjectFromPool();

        if (firedFleshObject != null)
        {
            EnemyFire enemyFire = firedFleshObject.GetComponent<EnemyFire>();
            if (enemyFire != null)
            {
                enemyFire.transform.position = transform.position;
                // Each axis is drawn from -1 to 1 separately, so the direction is not normalised.
                enemyFire.Fire(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
            }
        }
    }
}
