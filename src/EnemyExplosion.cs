/*
 * Spawns a one-shot enemy explosion from a Resources prefab and plays the animation picked by an
 * enum value; the object destroys itself when the animator calls Animator_Done.
 */
using HSGlobals;
using UnityEngine;

public class EnemyExplosion : MonoBehaviour
{
    public enum EnemyExplosionTypes
    {
        None,
        Star,
        StarRed,
        Circle,
        Fire,
        StarAlien,
        ShieldGrind,
        PurpleBlast
    }

    public EnemyExplosionTypes explosionType { get; set; }

    Animator _animator;
    string[] _names;

    public static EnemyExplosion Create(Transform transform, EnemyExplosionTypes explosionType)
    {
        var path = GameGlobals.PrefabPaths.EnemyEffects + "EnemyExplosion";
        var prefab = Resources.Load<GameObject>(path);
        var newObj = Instantiate(prefab, transform.position, transform.rotation);
        var script = newObj.GetComponent<EnemyExplosion>();

        // Set right after Instantiate and before Start runs, so Start sees the chosen type.
        script.explosionType = explosionType;

        return script;
    }

    void Start()
    {
        _animator = GetComponent<Animator>();
        _names = System.Enum.GetNames(typeof(EnemyExplosionTypes));

        // Trigger names are the enum names by index, e.g. Fire (4) sets trigger "Fire"; None sets
        // no trigger.
        if (explosionType != EnemyExplosionTypes.None)
            _animator.SetTrigger(_names[(int)explosionType]);
    }

    //animator callback
    public void Animator_Done()
    {
        Destroy(gameObject);
    }

}
