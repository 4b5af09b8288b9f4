// The level scenes' opposition and pickups: each level's ground target cannons and scenery from the
// table, the smart bomb's and the blasts' prefabs, and a host log of the waves and what they leave.
using System;
using System.Collections.Generic;
using System.Linq;
using HSGlobals;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Each value is its own bit, so a level can combine several, and HasFlag tests them one at a
    /// time.
    /// </summary>
    [Flags]
    enum Scenery { None = 0, Sentry = 1, Shields = 2, Meteorites = 4, Rockets = 8, PowerUps = 16, ArcStreamer = 32 }

    // Per level: the cannons its ground targets carry in turn, and its scenery (with, on one, the
    // powerdroid the first formation brings).
    static readonly (Type[] cannons, Scenery scenery)[] Kits =
    {
        (new[] { typeof(SingleCannon) }, Scenery.None),
        (new[] { typeof(SingleCannon), typeof(DualCannon), typeof(SpinCannon), typeof(SideCannon) }, Scenery.ArcStreamer),
        (new[] { typeof(SingleCannon), typeof(SpinCannon) }, Scenery.PowerUps),
        (new[] { typeof(DualCannon), typeof(SideCannon) }, Scenery.Sentry | Scenery.Shields | Scenery.Meteorites | Scenery.Rockets),
        (new[] { typeof(SpinCannon), typeof(DualCannon) }, Scenery.Sentry),
        (new[] { typeof(SingleCannon), typeof(DualCannon), typeof(SpinCannon) }, Scenery.Shields | Scenery.Meteorites),
        (new[] { typeof(DualCannon), typeof(SpinCannon), typeof(SideCannon) }, Scenery.Rockets),
        (new[] { typeof(SpinCannon) }, Scenery.Sentry | Scenery.Meteorites),
        (new[] { typeof(DualCannon) }, Scenery.Shields | Scenery.Rockets),
        (new[] { typeof(SingleCannon), typeof(DualCannon), typeof(SpinCannon), typeof(SideCannon) }, Scenery.Sentry | Scenery.Meteorites),
        (new[] { typeof(DualCannon), typeof(SpinCannon) }, Scenery.Shields | Scenery.Rockets | Scenery.Meteorites),
        (new[] { typeof(DualCannon), typeof(SpinCannon), typeof(SideCannon) }, Scenery.Sentry | Scenery.Shields | Scenery.Rockets)
    };

    // The pickups laid out on the PowerUps levels, with their x ahead of the ship's start.
    static readonly (string name, float x)[] LaidPickups =
    {
        ("Bonus", 130f), ("Mega-Bonus", 180f), ("SmartBomb", 360f), ("Energy", 420f), ("Invincible", 480f)
    };

    // The index-th ground target's cannon, an armoured gun firing from its pool of enemy shots.
    static void GroundTarget(int level, int index, GameObject target, int hits)
    {
        // Levels count from 1, so level 1 reads the first kit. A level outside 1 to 12 falls
        // outside the table.
        Type[] cannons = Kits[level - 1].cannons;
        // Targets take the kit's cannons in turn. For example, level 2 has four types, so index 5
        // gives 5 % 4 = 1, a DualCannon.
        Type type = cannons[index % cannons.Length];
        if (type == typeof(SingleCannon))
        {
            // A single cannon gets its whole setup from the Cannon helper. The other types are
            // assembled piece by piece below.
            Cannon(target, 16f, hits, 1.5f);
        }
        else
        {
            Art(target, 16f);
            Box(target, 16f, 16f);
            Add<Armour>(target, a => a._HitsToKill = hits);
            target.AddComponent<Animator>();
            Add<PoolBuilder>(target, p => { p._poolabeGameObject = _enemyShot; p._poolSize = 8; });
            target.AddComponent<EnemyGauge>();
            // AddComponent(type) returns the new component as a plain Component; the pattern
            // switch then sets the fields each type has. Only the dual cannon also gets a spinning
            // child, 10 units up.
            switch (target.AddComponent(type))
            {
                case DualCannon dual:
                    dual._isBoss = false;
                    dual._fireRate = 1.5f;
                    dual._destroyedExplosionPrefab = _gunBlast;
                    Art(Obj("Spinner", target, 0f, 10f), 6f).gameObject.AddComponent<Spinner>();
                    break;
                case SpinCannon spin:
                    spin._spinRate = 1.5f;
                    spin._destroyedExplosionPrefab = _gunBlast;
                    break;
                case SideCannon side:
                    side._fireRate = 1.5f;
                    side._destroyedExplosionPrefab = _gunBlast;
                    break;
            }
        }
        // Every ground target can be hurt by the smart bomb, whichever branch built it.
        target.AddComponent<SmartBombDamage>();
    }

    // The level's scenery, the prefabs the smart bomb and the blasts load, and the wave log.
    static void LevelKit(int level, GameObject world)
    {
        // The scenery flags are read once and tested one by one below; a level with None skips
        // every block.
        Scenery scenery = Kits[level - 1].scenery;
        // The circle blast is built first because the sentry, the shields and the rocks below all
        // take it as their hit particles.
        var blast = Add<ExplosionCircleBlastAnimator>(Prefab("ExplosionCircleBlast", b => Art(b, 8f)), a => a.ScaleXTo = 1f);
        Resources.Register(GameGlobals.PrefabPaths.Explosions + "ExplosionCircleBlast", blast.gameObject);
        Resource(GameGlobals.PrefabPaths.Explosions, "ExplosionStar4", Fx<ExplosionParticles>);
        // The smart bomb prefab is set on the PowerUp of the loaded SmartBomb pickup, so the
        // pickup has a bomb to set off when collected.
        Resources.Load<GameObject>(GameGlobals.PrefabPaths.PowerUps + "PowerUp-SmartBomb").GetComponent<PowerUp>().SmartBombPrefab =
            Prefab("SmartBomb", b => Fx<SmartBomb>(Obj("Bomb", b)));
        foreach (string enemy in new[] { "Enemy", "Horde" })
        {
            // Enemies and hordes also take smart bomb damage, as the ground targets do.
            Resources.Load<GameObject>("Example/" + enemy).AddComponent<SmartBombDamage>();
        }
        // The ArcStreamer's lazers.
        Add<PoolBuilder>(Resources.Load<GameObject>("Example/Powerdroid"), p =>
        {
            // The lazer's 12 by 3 box matches its 12 by 3 texture. The pool keeps four of them on
            // the powerdroid.
            p._poolabeGameObject = Prefab("ArcStreamerLazer", l =>
            {
                Art(l, 6f);
                Box(l, 12f, 3f);
                l.AddComponent<Rigidbody2D>();
                l.AddComponent<Animator>();
                Add<ArcStreamerLazer>(l, a => a.LazerSprite = new Texture2D(12, 3));
            });
            p._poolSize = 4;
        });
        // The sentry's ray looks for the ship on its own layer.
        GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Sentinel).layer = LayerMask.NameToLayer("Sentinel");

        if (scenery.HasFlag(Scenery.Sentry))
        {
            // The sentry is placed under the world at x -150, y 60, with a circle collider of
            // radius 8 for hits.
            var sentry = Obj("Sentry", world, -150f, 60f);
            Add<CircleCollider2D>(sentry, c => c.radius = 8f);
            var body = Obj("Body", sentry);
            Art(body).gameObject.AddComponent<SentryScan>();
            Art(Obj("Shadow", sentry, 0f, -6f)).gameObject.AddComponent<SentryScan>();
            // The two beams point opposite ways, at 0 and 180 degrees. Each starts inactive, so
            // WaveLog's search for an active beam reads the sentry as scanning until one is
            // switched on.
            foreach (var (beamName, angle) in new[] { ("SentryPlasmaBeamTop", 0f), ("SentryPlasmaBeamBottom", 180f) })
            {
                var beam = Obj(beamName, body);
                beam.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
                Art(beam, 1f);
                Box(beam, 0f, 8f);
                beam.AddComponent<PlasmaBeamTrace>();
                beam.SetActive(false);
            }
            Add<Sentry>(sentry, s => s._HitParticles = blast);
        }
        if (scenery.HasFlag(Scenery.Shields))
        {
            // The two shields sit one above the other at x -120, y -30 and 30; only the spin
            // shield turns and is tinted.
            var deflector = Obj("DeflectorShield", world, -120f, -30f);
            Art(deflector, 24f);
            Box(deflector, 8f, 24f);
            Add<DeflectorShield>(deflector, d => d._HitParticles = blast);
            var spin = Obj("SpinShield", world, -120f, 30f);
            Art(spin, 24f);
            Box(spin, 8f, 24f);
            spin.AddComponent<_2dxFX_ColorRGB>();
            Add<Rotate>(spin, r => r.Speed = 2f);
            Add<SpinShield>(spin, s => s._HitParticles = blast);
        }
        if (scenery.HasFlag(Scenery.Meteorites))
        {
            // The fragment prefab is built first because the whole meteorite needs its Meteorite
            // as the child prefab. Fragments themselves get null, so they have no child prefab of
            // their own.
            var fragment = Prefab("MeteoriteFragment", m => Rock(m, 8f, blast, null));
            Spawner(world, Prefab("Meteorite", m => Rock(m, 16f, blast, fragment.GetComponent<Meteorite>())));
        }
        if (scenery.HasFlag(Scenery.Rockets))
        {
            // Rockets come from a spawner like the meteorites, and they launch relative to the
            // ship.
            Spawner(world, Prefab("SpinnerRocket", r =>
            {
                Art(r, 12f);
                Box(r, 12f, 6f);
                r.AddComponent<CauseSentinelDamage>();
                Art(Obj("Shadow", r, 0f, -6f), 12f).gameObject.AddComponent<EnemyShadow>();
                Add<SpinnerRocket>(r, s => s._launchType = SpinnerRocket.LaunchType.SentinelRelative);
            }));
        }
        if (scenery.HasFlag(Scenery.PowerUps))
        {
            foreach (var (name, x) in LaidPickups)
            {
                // Each pickup is placed under the world but positioned in world space, along y 0
                // at its table x.
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>(GameGlobals.PrefabPaths.PowerUps + "PowerUp-" + name), world.transform)
                    .transform.position = new Vector3(x, 0f, 0f);
            }
        }
        if (scenery.HasFlag(Scenery.ArcStreamer))
        {
            // The first formation brings the ArcStreamer, as a viewer of a mixer game may choose.
            UnityEngine.Object.FindObjectOfType<AttackDirector>().SetNextPowerdroidType(GameGlobals.PowerdroidTypes.ArcStreamer);
        }
        // WaveLog goes on the Game-tagged object, so its LateUpdate logs every frame of the level.
        GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game).AddComponent<WaveLog>();
    }

    // A meteorite or a fragment of one: it breaks at a hit (a fragment takes the meteorite's
    // ChildDamageAmount), hurts the ship and spins as it falls.
    static void Rock(GameObject m, float size, ExplosionEffect blast, Meteorite fragment)
    {
        Art(m, size);
        Box(m, size, size);
        // One hit breaks a rock.
        m.AddComponent<Armour>()._HitsToKill = 1;
        m.AddComponent<CauseSentinelDamage>();
        Art(Obj("Rock", m), size).gameObject.AddComponent<Rotate>();
        // The same circle blast serves as both the hit particles and the break particles.
        Add<Meteorite>(m, r => { r._HitParticles = r._BlastParticles = blast; r._ChildMeteoritePrefab = fragment; });
    }

    /// <summary>
    /// The spawner is named after its prefab, for example "MeteoriteSpawner". It is switched on at
    /// once with a spawn rate between 4 and 6.
    /// </summary>
    static void Spawner(GameObject world, GameObject prefab) =>
        Add<GameObjectSpawner>(Obj(prefab.name + "Spawner", world), s =>
        {
            s.AllowSpawn = true;
            s.GameObjectPrefab = prefab;
            s.MinSpawnRate = 4f;
            s.MaxSpawnRate = 6f;
        });
}

// The host's view of the waves: each formation's way in, passes, patterns, final pass and exit, the
// level's count of formations destroyed, where the powerdroid is, and the shots, blasts, pickups and
// falling rocks as they appear (with the pool they come from).
public class WaveLog : MonoBehaviour
{
    /// <summary>
    /// The components found last frame. Anything found now but missing from here is new and gets
    /// logged.
    /// </summary>
    private HashSet<Component> _shown = new HashSet<Component>();
    private Formation _formation;
    private Vector2 _target;
    private int _pattern;
    private int _formationsDestroyed;
    private string _droid;
    private string _sentry;

    void LateUpdate()
    {
        // FindObjectsOfType skips inactive objects, so a pooled object drops out of the set while
        // it is parked. It counts as new again when it comes back.
        var now = new HashSet<Component>();
        Show(now, FindObjectsOfType<EnemyFire>());
        Show(now, FindObjectsOfType<ArcStreamerLazer>());
        Show(now, FindObjectsOfType<EnemyExplosion>());
        Show(now, FindObjectsOfType<ExplosionParticles>());
        Show(now, FindObjectsOfType<ExplosionCircleBlastAnimator>());
        Show(now, FindObjectsOfType<SmartBomb>());
        Show(now, FindObjectsOfType<PowerUp>());
        Show(now, FindObjectsOfType<Meteorite>());
        Show(now, FindObjectsOfType<SpinnerRocket>());
        // Replacing the set, rather than adding to it, forgets objects that have gone, so each one
        // logs again on its next appearance.
        _shown = now;

        Formation formation = FindObjectOfType<Formation>();
        // The object cast compares references. A different formation always counts as a change. A
        // null result against a stored, destroyed formation counts too, and logs "Formation
        // removed" once.
        if ((object)formation != _formation)
        {
            _formation = formation;
            _target = Vector2.zero;
            _pattern = 0;
            // The side comes from the sign of x. For example, x -200 logs "enters from the left".
            Log(formation == null ? "Formation removed" : $"Formation enters from the {(formation.transform.position.x < 0f ? "left" : "right")} at x {formation.transform.position.x:0}");
        }
        if (formation != null && formation.targetPosition != _target)
        {
            _target = formation.targetPosition;
            // A target beyond the world's x bound is an exit. For example, with a bound of 160, a
            // target at x 250 exits. Otherwise Rocket speed marks the final pass.
            bool exits = Mathf.Abs(_target.x) > GameWorld.instance.maxBounds.x;
            Log($"Formation {(exits ? "exits" : formation._AttackSpeed == GameGlobals.EnemySpeeds.Rocket ? "makes its final pass" : "passes")} to x {_target.x:0} at {formation._AttackSpeed} speed");
        }
        Enemy enemy = formation != null ? formation.GetComponentInChildren<Enemy>() : null;
        // The pattern number is the first pattern with a slot at the enemy's target position, plus
        // one. No match gives -1 + 1 = 0, logged as scattering. With no enemy left, the last
        // pattern is kept.
        int pattern = enemy == null ? _pattern : Array.FindIndex(formation._PatternTypes,
            p => p.transform.Cast<Transform>().Any(slot => (Vector2)slot.localPosition == enemy.formationTargetPosition)) + 1;
        if (pattern != _pattern)
        {
            _pattern = pattern;
            Log(pattern == 0 ? "Formation's enemies scatter" : "Formation takes pattern " + pattern);
        }

        // The level's count is polled each frame, and only a change is logged.
        int destroyed = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentLevelAggregates.FormationsDestroyed;
        if (destroyed != _formationsDestroyed)
        {
            _formationsDestroyed = destroyed;
            Log("Formations destroyed this level: " + destroyed);
        }

        // A sentry's beams are active only while it fires.
        Sentry sentry = FindObjectOfType<Sentry>();
        // GetComponentInChildren ignores inactive children, so finding a beam means one is
        // switched on.
        string mode = sentry == null ? null : sentry.GetComponentInChildren<PlasmaBeamTrace>() != null ? "fires its beam" : "scans";
        // Only changes to a live sentry's mode are logged; a missing sentry is recorded silently,
        // so its next mode logs again.
        if (mode != _sentry && mode != null)
        {
            Log("Sentry " + mode);
        }
        _sentry = mode;

        Powerdroid droid = FindObjectOfType<Powerdroid>();
        string where = droid == null ? "gone" : droid.GetComponentInParent<Formation>() != null ? "hangs under the formation"
            : droid.GetComponentInParent<SentinelRender>() != null ? "docked on the ship" : $"left behind at ({droid.transform.position.x:0}, {droid.transform.position.y:0})";
        if (droid != null)
        {
            where = droid.PowerdroidType + " " + where;
        }
        // On the first frames with no powerdroid, "gone" is stored without a log. Once one has
        // appeared, any change of state, including "gone", is logged.
        if (where != _droid && (_droid != null || droid != null))
        {
            Log("Powerdroid " + where);
        }
        _droid = where;
    }

    // Logs each object that has appeared (or come out of its pool) since the last frame.
    private void Show<T>(HashSet<Component> now, T[] found) where T : Component
    {
        foreach (T c in found)
        {
            now.Add(c);
            if (!_shown.Contains(c))
            {
                Vector3 at = c.transform.position;
                // The parent is named unless it is the game world or there is none, which shows
                // the pool or owner a shot came from.
                string from = c.transform.parent != null && c.transform.parent.GetComponent<GameWorld>() == null ? " from " + c.transform.parent.name : "";
                // Only whole meteorites, whose clone names start with "Meteorite(", log the ship's
                // x; fragments are named "MeteoriteFragment(...)" and do not.
                string more = c is ExplosionCircleBlastAnimator b ? $", growing to {b.ScaleXTo:0.#}"
                    : c is Meteorite && c.name.StartsWith("Meteorite(") && FindObjectOfType<SentinelMotion>() is SentinelMotion ship ? $", ship at x {ship.transform.position.x:0}" : "";
                Log($"{c.name} at ({at.x:0}, {at.y:0}){from}{more}");
            }
        }
    }

    /// <summary>
    /// Each line is prefixed with the frame number, so events from the same frame can be grouped.
    /// </summary>
    private static void Log(string line) => Debug.Log($"[{Time.frameCount}] {line}");
}
