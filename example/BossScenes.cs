// The level bosses' scene parts: the boss prefab GameplayManager brings in for the level and the
// doors it looks up. A level without a case here has no boss.
using System.Collections.Generic;
using System.Linq;
using HSGlobals;
using UnityEngine;
using Blast = GroundExplosion.ParticleAnimationType;

public static partial class Scenes
{
    static void AddBoss(int level, GameplayManager game)
    {
        game.gameObject.AddComponent<BossLog>();
        switch (level)
        {
            case 1:
            case 4:
                // Heavy guns on their bodies that come out of the large doors.
                foreach (float x in level == 1 ? new[] { -550f } : new[] { -300f, 600f })
                {
                    Add<BossDoorLarge>(Obj("BossDoorLarge", null, x, 0f), d => d.gameObject.AddComponent<Animator>());
                }
                game._Level1Boss = game._Level4Boss = DoorBoss();
                break;
            case 2:
            case 5:
                // Saucers that come out of their doors; on level 5 the viper sweeps in from the right.
                SaucerDoors(level == 2 ? new[] { -300f, 300f } : new[] { -400f, 400f });
                game._Level2Boss = game._Level5BossA = Saucer();
                if (level == 5)
                {
                    game._Level5BossB = Viper();
                }
                break;
            case 3:
                game._Level3Boss = Trianoid();
                break;
            case 6:
                game._Level6Boss = BattleOrb();
                break;
        }
    }

    // A part the ship's fire damages: its art, hit box, armour and damage gauge; it hurts the ship on contact.
    static GameObject BossPart(GameObject go, float size, int hits)
    {
        Art(go, size);
        Box(go, size, size);
        Add<Armour>(go, a => a._HitsToKill = hits);
        go.AddComponent<EnemyGauge>();
        go.AddComponent<CauseSentinelDamage>();
        return go;
    }

    // The hit flash, off until a hit turns it on.
    static GameObject Flash(GameObject go)
    {
        Add<_2dxFX_Color>(go, c => c.enabled = false);
        return go;
    }

    static GameObject Pool(GameObject go, GameObject shot)
    {
        Add<PoolBuilder>(go, p => { p._poolabeGameObject = shot; p._poolSize = 3; });
        return go;
    }

    static GameObject Shot(string name) => Prefab(name, s => { Art(s, 4f); Box(s, 4f, 2f); s.AddComponent<EnemyFire>(); });

    static ExplosionCircleBlastAnimator BlastCircle() =>
        Prefab("BlastCircle", b => { Art(b, 32f); b.AddComponent<ExplosionCircleBlastAnimator>(); }).GetComponent<ExplosionCircleBlastAnimator>();

    static GameObject Beam() => Prefab("ExplosionBeam", b => { Art(b, 1f); b.AddComponent<AudioSource>(); b.AddComponent<ExplosionBeamAnimator>(); });

    static GameObject DoorBoss() => Prefab("DoorBoss", boss =>
    {
        Art(boss, 48f);
        var gun = Flash(Pool(BossPart(Obj("DualCannon", boss), 16f, 10), Shot("DoorBossShot")));
        gun.AddComponent<Animator>();
        Add<DualCannon>(gun, c => { c._destroyedExplosionPrefab = _gunBlast; c._fireRate = 0.5f; });
    });

    static void SaucerDoors(float[] xs)
    {
        foreach (float x in xs)
        {
            Add<SaucerDoors>(Obj("SaucerDoors", null, x, x < 0f ? 40f : -40f), d => d.gameObject.AddComponent<Animator>());
        }
        // The shell's pieces, blown apart when it breaks.
        Resource(GameGlobals.PrefabPaths.EnemyEffects, "SaucerShellExplosion", e =>
        {
            foreach (var (x, y) in new[] { (-8f, 8f), (8f, 8f), (-8f, -8f), (8f, -8f) })
            {
                Art(Obj("Piece", e, x, y), 8f);
            }
            e.AddComponent<SaucerShellExplosion>();
        });
    }

    static GameObject Saucer() => Prefab("Saucer", s =>
    {
        BossPart(s, 32f, 20);
        s.AddComponent<Animator>();
        s.AddComponent<Rigidbody2D>();
        Art(Obj("Shell", s), 32f);
        var alienoid = Flash(Obj("Alienoid", s));
        Art(alienoid, 16f);
        alienoid.SetActive(false);
        Art(Obj("Shadow", s, 0f, -12f), 32f);
        Obj("Smoke", s).AddComponent<ParticleSystem>();
        Add<SauceroidAnimation>(s, a =>
        {
            a.AlienoidBody = a.AlienoidShadow = Blank();
            a.ExplosionBeamPrefab = Beam();
            a.ExplosionTypeList = new List<Blast> { Blast.Fire, Blast.Smoke2 };
            a.ExplosionParticlePrefab = BlastCircle();
        });
        s.AddComponent<Sauceroid>();
    });

    static GameObject Viper() => Prefab("Viper", v =>
    {
        // The shared armour takes one hit for the shell and one for the body.
        Art(v, 1f);
        Add<Armour>(v, a => a._HitsToKill = 2);
        // The broken shell flies apart in pieces, as a saucer's does.
        var shell = Flash(BossPart(Obj("Shell", v), 24f, 5));
        Obj("Trail", shell, 8f, 0f).AddComponent<TrailRenderer>();
        Add<ViperShell>(shell, s => { s._destroyedExplosionPrefab = _gunBlast; s._ShellDestroyedPrefab = Resources.Load<GameObject>(GameGlobals.PrefabPaths.EnemyEffects + "SaucerShellExplosion"); });
        Art(Obj("ShellShadow", v, 0f, -12f), 24f);
        var body = Flash(Pool(BossPart(Obj("Body", v), 20f, 5), Shot("ViperShot")));
        Add<ViperBody>(body, b => { b._destroyedExplosionPrefab = _gunBlast; b._destroyedExplosionEffect = b._explosionEffectPrefab = BlastCircle(); });
        var bodyShadow = Obj("BodyShadow", v, 0f, -12f);
        Art(bodyShadow, 20f);
        body.SetActive(false);
        bodyShadow.SetActive(false);
        v.AddComponent<ViperControl>();
    });

    static GameObject Trianoid() => Prefab("Trianoid", t =>
    {
        Box(t, 40f, 24f);
        Add<Armour>(t, a => a._HitsToKill = 10);
        t.AddComponent<EnemyGauge>();
        t.AddComponent<CauseSentinelDamage>();
        t.AddComponent<Rigidbody2D>();
        Pool(Pool(t, Shot("FireLong")), Shot("EnemyFireCurve"));
        var body = Flash(Obj("Body", t));
        Art(body, 40f);
        body.AddComponent<Explodable>();
        Obj("Trail", body).AddComponent<TrailRenderer>();
        Art(Obj("Shadow", t, 0f, -12f), 40f);
        Obj("Smoke", t).AddComponent<ParticleSystem>();
        Add<TrianoidControl>(t, c => { c.DestroyedExplosionEffect = BlastCircle(); c.ExplosionStar4 = _gunBlast; });
    });

    static GameObject BattleOrb() => Prefab("BattleOrb", o =>
    {
        BossPart(o, 32f, 10);
        var body = Flash(Obj("Body", o));
        Art(body, 32f);
        body.AddComponent<Explodable>();
        var beam = Beam();
        var sentient = Prefab("Sentient", s =>
        {
            Box(s, 12f, 12f);
            Add<Armour>(s, a => a._HitsToKill = 2);
            s.AddComponent<CauseSentinelDamage>();
            s.AddComponent<Rigidbody2D>();
            Art(Flash(Obj("Body", s)), 12f);
            Art(Obj("Shadow", s, 0f, -6f), 12f);
            Add<Sentient>(s, n => n.ExplosionBeamPrefab = beam);
        });
        Add<BattleOrb>(o, b => { b.ExplosionBeamPrefab = beam; b._explosionCirclePrefab = BlastCircle(); b._sentientPrefab = sentient; });
    });
}

// Logs each hit on a boss part as its gauge shows it (the damage) and whether its hit flash is on.
public class BossLog : MonoBehaviour
{
    private GameplayManager _game;
    private readonly Dictionary<Armour, int> _damage = new Dictionary<Armour, int>();

    void Awake()
    {
        _game = GetComponent<GameplayManager>();
    }

    void LateUpdate()
    {
        foreach (Armour part in _game.BossObjects.Where(b => b != null).SelectMany(b => b.GetComponentsInChildren<Armour>()))
        {
            _damage.TryGetValue(part, out int last);
            if (part.damageLevel != last)
            {
                _damage[part] = part.damageLevel;
                bool flash = part.transform.root.GetComponentsInChildren<_2dxFX_Color>().Any(c => c.enabled);
                Debug.Log($"[{Time.frameCount}] Boss hit: {part.name} damage {part.damagePercent:0}%{(flash ? ", flashing" : "")}");
            }
        }
    }
}
