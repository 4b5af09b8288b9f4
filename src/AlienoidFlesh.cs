/*
 * Launches pooled projectiles from this object's position toward a random direction, and records
 * when it last fired. Awake picks the PoolBuilder on the same GameObject whose pooled object is
 * named "Fire-Alien". Fire always stamps the time, even when nothing launches. Fire does not
 * consult HasLastFireTimeElapsed, so the rate limit holds only if the caller checks it first.
 */
using UnityEngine;

public class AlienoidFlesh : MonoBehaviour {
    public float FireRate = 0.25f;

    PoolBuilder _fleshPool;
    float _LastFireTime = 0.0f;

    public bool HasLastFireTimeElapsed {
        get {
            // Zero means the object has never fired, so the first shot is allowed at once.
            // Example: with FireRate 0.25 and a last shot at 3.0, the property is false at 3.2 and
            // true at 3.3.
            if (_LastFireTime == 0.0f)
                return true;

            if (Time.time - _LastFireTime > FireRate) {
                return true;
            } else {
                return false;
            }
        }
    }

    // MARK: Actions

    void Awake() {
        var poolers = GetComponents<PoolBuilder>();
        foreach (var pooler in poolers) {
            // If several poolers match, the last one wins; if none match, _fleshPool stays null
            // and AnimateFire returns early.
            if (pooler._poolabeGameObject.name == "Fire-Alien")
            { _fleshPool = pooler; }
        }
    }

    public void Fire() {
        AnimateFire();
        _LastFireTime = Time.time;
    }

    void AnimateFire() {
        if (_fleshPool == null) {
            return;
        }

        if (_fleshPool._poolSize == 0)
            return;

        if (!_fleshPool.IsAnyAvailable)
            return;

        FireFlesh();
    }

    void FireFlesh() {
        // get a flesh missile
        GameObject fleshObject = _fleshPool.GetObjectFromPool();
        if (fleshObject != null) {
            EnemyFire fleshScript = fleshObject.GetComponent<EnemyFire>();
            if (fleshScript != null) {
                // set location of missile to the position of the alienoid
                float newYPos = transform.position.y;
                float newXPos = transform.position.x;
                float newZPos = transform.position.z;
                Vector3 newPosition = new Vector3(newXPos, newYPos, newZPos);
                // The missile starts at this object's position and is then fired with random x and
                // y components, each in [-1, 1], and a z of 0.
                fleshScript.transform.position = newPosition;

                // fire
                fleshScript.Fire(new Vector3 (UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f)));
            }
        }
    }
}
