// The level bosses' scene parts: the boss prefab GameplayManager brings in for the level and the
// doors it looks up. A level without a case here has no boss.
using System.Collections.Generic;
using System.Linq;
using HSGlobals;
using UnityEngine;
using Blast = GroundExplosion.ParticleAnimationType;

public static partial class Scenes
{
    /// <summary>
    /// Builds the boss scene parts for one level and stores each boss prefab on the manager. A
    /// level outside 1 to 12 matches no case and gets no boss. Several bosses use _enemyShot and
    /// _gunBlast, so the level must set both before it calls this.
    /// </summary>
    static void AddBoss(int level, GameplayManager game)
    {
        switch (level)
        {
            // Levels 1 and 4 share one boss. Only the door positions differ: one door at x -550 on
            // level 1, and two doors at -300 and 600 on level 4.
            case 1:
            case 4:
                // Heavy guns on their bodies that come out of the large doors.
                foreach (float x in level == 1 ? new[] { -550f } : new[] { -300f, 600f })
                {
                    Add<BossDoorLarge>(Obj("BossDoorLarge", null, x, 0f), d => d.gameObject.AddComponent<Animator>());
                }
                // The chained assignment puts the same DoorBoss prefab into both fields, whichever
                // of the two levels is running.
                game._Level1Boss = game._Level4Boss = DoorBoss();
                break;
            case 2:
            case 5:
                // Saucers that come out of their doors; on level 5 the viper sweeps in from the right.
                SaucerDoors(level == 2 ? new[] { -300f, 300f } : new[] { -400f, 400f });
                game._Level2Boss = game._Level5BossA = Saucer();
                // Only level 5 adds the viper as a second boss alongside the saucer.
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
            case 7:
                // Two shells and two eyes in a row; the eyes fire in bursts.
                game._Level7Boss = Prefab("Energizer", boss =>
                {
                    Art(boss, 48f);
                    boss.AddComponent<Armour>();
                    // Part i is a shell when i % 3 == 0. That makes parts 0 and 3 shells and parts
                    // 1 and 2 eyes.
                    for (int i = 0; i < 4; i++)
                    {
                        bool shell = i % 3 == 0;
                        // The x of 24 * i - 36 places the parts at -36, -12, 12 and 36. The shells
                        // sit at the ends with the eyes between them. Each part is 16 units wide,
                        // takes 5 hits and has a gauge.
                        var part = Flash(Part(Obj(shell ? "Shell" : "Eye", boss, 24f * i - 36f, 0f), 16f, 5));
                        if (shell)
                        {
                            // The spin-out explosion is added switched off.
                            Add<ExplosionSpinOut>(part, s => s.enabled = false);
                            part.AddComponent<EnergizerShell>();
                        }
                        else
                        {
                            // Each eye's pool holds 4 of the level's shared enemy shot. Other guns
                            // here use pools of 3.
                            Add<PoolBuilder>(part, p => { p._poolabeGameObject = _enemyShot; p._poolSize = 4; });
                            part.AddComponent<EnergizerEye>();
                        }
                        part.AddComponent<PartLog>();
                    }
                    boss.AddComponent<EnergizerControl>();
                });
                break;
            case 8:
                // A head, two body pieces whose flesh fires, and a tail with a rear gun.
                game._Level8Boss = Prefab("Pytharg", boss =>
                {
                    boss.AddComponent<Armour>();
                    Add<PythargControl>(boss, p =>
                    {
                        // The body prefab is one segment, and two of these sit between the head
                        // and the tail.
                        p.NumberOfBodySegments = 2;
                        // The head gets art and a segment script but no Part call, so the head has
                        // no box or armour of its own.
                        p.PythargHead = Prefab("PythargHead", h => { Art(h); h.AddComponent<PythargSegment>(); });
                        p.PythargBody = Segment("PythargBody", "Fire-Flesh", typeof(PythargFlesh));
                        p.PythargTail = Segment("PythargTail", "PythargRearFire", typeof(PythargTailLazer));
                    });
                });
                break;
            case 9:
                // The body between two spinning blades, each with a plasma beam behind it.
                game._Level9Boss = Prefab("Spirok", boss =>
                {
                    boss.AddComponent<Armour>();
                    boss.AddComponent<EnemyGauge>();
                    // The gauge flag is false here and on the blades because the whole boss
                    // carries the one EnemyGauge added just above. The body takes 10 hits.
                    Flash(Part(Obj("Body", boss), 24f, 10, false)).AddComponent<SpirokBody>().gameObject.AddComponent<PartLog>();
                    foreach (float x in new[] { -30f, 30f })
                    {
                        // Blades sit at x -30 and 30, and each takes 2 hits.
                        var blade = Flash(Part(Obj("Blade", boss, x, 0f), 16f, 2, false));
                        Add<ExplosionSpinOut>(blade, s => s.enabled = false);
                        blade.AddComponent<SpirokBlade>();
                        blade.AddComponent<PartLog>();
                        // Each beam object is placed at its blade's x, so every blade has its own
                        // beam.
                        var beam = Obj("Beam", boss, x, 0f);
                        beam.AddComponent<SpirokBeamLazer>();
                        var bolt = Obj("PlasmaBolt", beam, 30f, 0f);
                        Art(bolt, 12f);
                        // The bolt's box is 50 by 12 while its art is 12 across, so it hits along
                        // a longer stretch than it draws.
                        Box(bolt, 50f, 12f);
                        bolt.AddComponent<EnemyPlasmaBolt>();
                    }
                    boss.AddComponent<SpirokControl>();
                });
                break;
            case 10:
                // A gunship that hunts the ship with twin cannons, rear guns and beams.
                game._Level10Boss = Prefab("Blasterax", boss =>
                {
                    // Kinematic, so forces do not move the gunship. It moves by its own scripts.
                    Add<Rigidbody2D>(boss, b => b.isKinematic = true);
                    Box(boss, 40f, 30f);
                    // Blasterax has no Part calls. Its single armour on the root takes 20 hits for
                    // the whole gunship.
                    Add<Armour>(boss, a => a._HitsToKill = 20);
                    boss.AddComponent<EnemyGauge>();
                    Shots(boss, "FireStriped", 6);
                    Shots(boss, "FireLong", 4);
                    var body = Obj("Body", boss);
                    Art(body, 40f);
                    Add<_2dxFX_Color>(body, c => c.enabled = false);
                    body.AddComponent<Explodable>();
                    Art(Obj("Shadow", boss, 0f, -20f), 40f);
                    Obj("Smoke", boss).AddComponent<ParticleSystem>();
                    Add<BlasteraxControl>(boss, c =>
                    {
                        // Both destroyed effects point at one BlastCircle prefab.
                        c.DestroyedExplosionEffect = c.DestroyedExplosionEffect2 = BlastCircle();
                        c.ExplosionStar4 = _gunBlast;
                        // A beam reaches ahead of its muzzle.
                        c.BeamPrefab = Prefab("BlasteraxBeam", b =>
                        {
                            Art(b, 4f);
                            // With a size of 300 and an offset of 150, the box spans x 0 to 300
                            // from the beam's origin. That is why it lies wholly ahead of the
                            // muzzle.
                            Add<BoxCollider2D>(b, box => { box.size = new Vector2(300f, 4f); box.offset = new Vector2(150f, 0f); box.isTrigger = true; });
                            b.AddComponent<CauseSentinelDamageNoFlipDodge>();
                        });
                    });
                    boss.AddComponent<PartLog>();
                });
                break;
            case 11:
                // Spiders crawl out of two doors; the nest falls with the last of them.
                foreach (float x in new[] { 100f, 250f })
                {
                    // Doors stand at x 100 and 250 at height 60, tagged as spider doors. Their
                    // open sprite is a blank 24-unit sprite.
                    Add<SpiderDoor>(Art(Obj("SpiderDoor", null, x, 60f, GameGlobals.GameObjectTags.SpiderDoors), 24f).gameObject, d => d.OpenSprite = Blank(24f));
                }
                // One death beam prefab is built here and shared by every spider.
                var deathBeam = Prefab("SpiderBeam", b => { Art(b, 4f); b.AddComponent<ExplosionBeamAnimator>(); });
                // The spider prefab is built before the nest so the nest's manager can take its
                // Spider component. Each spider dies in 2 hits.
                var spider = Prefab("Spider", s =>
                {
                    Add<_2dxFX_Color>(Art(Obj("Body", s)).gameObject, c => c.enabled = false);
                    Art(Obj("Shadow", s, 0f, -8f));
                    Box(s, 16f, 16f);
                    Add<Armour>(s, a => a._HitsToKill = 2);
                    s.AddComponent<CauseSentinelDamage>();
                    Add<Spider>(s, p => p.ExplosionBeamPrefab = deathBeam);
                    s.AddComponent<PartLog>();
                });
                game._Level11Boss = Prefab("SpiderNest", nest =>
                {
                    // The nest itself takes 6 hits.
                    Add<Armour>(nest, a => a._HitsToKill = 6);
                    Add<SpiderManager>(nest, m => m.SpiderPrefab = spider.GetComponent<Spider>());
                });
                break;
            case 12:
                // Four wall turrets on mounts beside the body; when they are gone it turns into the alienoid.
                var blast = BlastCircle();
                game._Level12Boss = Prefab("Mechoid", boss =>
                {
                    // The Mechoid root falls to a single hit.
                    Add<Armour>(boss, a => a._HitsToKill = 1);
                    // The shield is a child of the body. It is drawn at 48 around the body's 40.
                    Art(Obj("Shield", Art(Obj("Body", boss), 40f).gameObject), 48f);
                    // The mounts sit at (-30, 16), (-30, -16), (30, 16) and (30, -16). Each
                    // blaster is a child of its mount, 12 wide with 5 hits.
                    foreach (var (x, y) in new[] { (-30f, 16f), (-30f, -16f), (30f, 16f), (30f, -16f) })
                    {
                        var blaster = Flash(Part(Obj("MechoidBlaster", Obj("Mount", boss, x, y)), 12f, 5));
                        Add<BlasterMove>(blaster, m => m.MaximumExtent = 6f);
                        Shots(blaster, "MechoidBolt", 3);
                        blaster.AddComponent<HitMaskFlash>();
                        blaster.AddComponent<Explodable>();
                        Add<BlasterControl>(blaster, b =>
                        {
                            // The two blasters with negative x face left and the two with positive
                            // x face right, so each pair points outward from its side.
                            b.FacingDirection = x < 0f ? GameGlobals.HorizontalDirection.Left : GameGlobals.HorizontalDirection.Right;
                            b._destroyedExplosionEffect = blast;
                        });
                        blaster.AddComponent<PartLog>();
                    }
                    Add<MechoidControl>(boss, m =>
                    {
                        m._destroyedExplosionEffect = blast;
                        // The alienoid prefab is built only while the control is configured. Part
                        // on its root gives it 24-unit art and box, 10 hits and a gauge.
                        m.AlienoidMasterPrefab = Prefab("AlienoidMaster", a =>
                        {
                            Flash(Part(a, 24f, 10));
                            Shots(a, "Fire-Alien", 4);
                            a.AddComponent<AlienoidFlesh>();
                            Add<AlienoidMaster>(a, n => n.YCurveDistance = 20f);
                            a.AddComponent<PartLog>();
                        });
                    });
                });
                break;
        }
    }

    // The hit flash, off until a hit turns it on.
    static GameObject Flash(GameObject go)
    {
        Add<_2dxFX_Color>(go, c => c.enabled = false);
        return go;
    }

    /// <summary>
    /// Adds a pool of 3 copies of the given shot. It returns the object so calls can nest, as
    /// Pool(Part(...)) does.
    /// </summary>
    static GameObject Pool(GameObject go, GameObject shot)
    {
        Add<PoolBuilder>(go, p => { p._poolabeGameObject = shot; p._poolSize = 3; });
        return go;
    }

    /// <summary>
    /// Each call builds a new shot prefab: 4-unit art, a 4 by 2 trigger box and EnemyFire.
    /// </summary>
    static GameObject Shot(string name) => Prefab(name, s => { Art(s, 4f); Box(s, 4f, 2f); s.AddComponent<EnemyFire>(); });

    /// <summary>
    /// Each call builds a new BlastCircle prefab. Bosses that call it separately get separate
    /// prefabs, while level 12 and Blasterax share theirs.
    /// </summary>
    static ExplosionCircleBlastAnimator BlastCircle() =>
        Prefab("BlastCircle", b => { Art(b, 32f); b.AddComponent<ExplosionCircleBlastAnimator>(); }).GetComponent<ExplosionCircleBlastAnimator>();

    /// <summary>
    /// Each call builds a new beam prefab. BattleOrb calls it once and hands the result to both the
    /// orb and its sentients.
    /// </summary>
    static GameObject Beam() => Prefab("ExplosionBeam", b => { Art(b, 4f); b.AddComponent<AudioSource>(); b.AddComponent<ExplosionBeamAnimator>(); });

    static GameObject DoorBoss() => Prefab("DoorBoss", boss =>
    {
        Art(boss, 48f);
        // Part, Pool and Flash each return the object they were given, so the cannon gets art,
        // box, 10-hit armour, a gauge, a pool of 3 DoorBossShot and a hit flash in one expression.
        var gun = Flash(Pool(Part(Obj("DualCannon", boss), 16f, 10), Shot("DoorBossShot")));
        gun.AddComponent<CauseSentinelDamage>();
        gun.AddComponent<Animator>();
        // Fires at a rate of 0.5 and explodes with the level's gun blast.
        Add<DualCannon>(gun, c => { c._destroyedExplosionPrefab = _gunBlast; c._fireRate = 0.5f; });
        gun.AddComponent<PartLog>();
    });

    static void SaucerDoors(float[] xs)
    {
        foreach (float x in xs)
        {
            // A negative x puts the door at y 40, and a positive x puts it at y -40. On level 2
            // that gives (-300, 40) and (300, -40).
            Add<SaucerDoors>(Obj("SaucerDoors", null, x, x < 0f ? 40f : -40f), d => d.gameObject.AddComponent<Animator>());
        }
        // The shell's pieces, blown apart when it breaks.
        Resource(GameGlobals.PrefabPaths.EnemyEffects, "SaucerShellExplosion", e =>
        {
            // Four 8-unit pieces sit at the corners, 8 units out on each axis.
            foreach (var (x, y) in new[] { (-8f, 8f), (8f, 8f), (-8f, -8f), (8f, -8f) })
            {
                Art(Obj("Piece", e, x, y), 8f);
            }
            e.AddComponent<SaucerShellExplosion>();
        });
    }

    static GameObject Saucer() => Prefab("Saucer", s =>
    {
        // Part on the saucer's root gives it 32-unit art and box, 20 hits and a gauge.
        Part(s, 32f, 20).AddComponent<CauseSentinelDamage>();
        s.AddComponent<Animator>();
        s.AddComponent<Rigidbody2D>();
        Art(Obj("Shell", s), 32f);
        var alienoid = Flash(Obj("Alienoid", s));
        Art(alienoid, 16f);
        // The alienoid starts inactive inside the shell.
        alienoid.SetActive(false);
        Art(Obj("Shadow", s, 0f, -12f), 32f);
        Obj("Smoke", s).AddComponent<ParticleSystem>();
        Add<SauceroidAnimation>(s, a =>
        {
            // Body and shadow both receive one shared blank sprite.
            a.AlienoidBody = a.AlienoidShadow = Blank();
            a.ExplosionBeamPrefab = Beam();
            a.ExplosionTypeList = new List<Blast> { Blast.Fire, Blast.Smoke2 };
            a.ExplosionParticlePrefab = BlastCircle();
        });
        s.AddComponent<Sauceroid>();
        s.AddComponent<PartLog>();
    });

    static GameObject Viper() => Prefab("Viper", v =>
    {
        // The shared armour takes one hit for the shell and one for the body.
        Art(v, 1f);
        Add<Armour>(v, a => a._HitsToKill = 2);
        // The broken shell flies apart in pieces, as a saucer's does.
        var shell = Flash(Part(Obj("Shell", v), 24f, 5));
        shell.AddComponent<CauseSentinelDamage>();
        Obj("Trail", shell, 8f, 0f).AddComponent<TrailRenderer>();
        // The shell loads the same key that SaucerShellExplosion was registered under in
        // SaucerDoors.
        Add<ViperShell>(shell, s => { s._destroyedExplosionPrefab = _gunBlast; s._ShellDestroyedPrefab = Resources.Load<GameObject>(GameGlobals.PrefabPaths.EnemyEffects + "SaucerShellExplosion"); });
        shell.AddComponent<PartLog>();
        Art(Obj("ShellShadow", v, 0f, -12f), 24f);
        var body = Flash(Pool(Part(Obj("Body", v), 20f, 5), Shot("ViperShot")));
        body.AddComponent<CauseSentinelDamage>();
        // Both effect fields get one shared BlastCircle prefab.
        Add<ViperBody>(body, b => { b._destroyedExplosionPrefab = _gunBlast; b._destroyedExplosionEffect = b._explosionEffectPrefab = BlastCircle(); });
        body.AddComponent<PartLog>();
        var bodyShadow = Obj("BodyShadow", v, 0f, -12f);
        Art(bodyShadow, 20f);
        // The body and its shadow start inactive, so only the shell shows at first.
        body.SetActive(false);
        bodyShadow.SetActive(false);
        v.AddComponent<ViperControl>();
        v.AddComponent<PartLog>();
    });

    static GameObject Trianoid() => Prefab("Trianoid", t =>
    {
        Box(t, 40f, 24f);
        Add<Armour>(t, a => a._HitsToKill = 10);
        t.AddComponent<EnemyGauge>();
        t.AddComponent<CauseSentinelDamage>();
        t.AddComponent<Rigidbody2D>();
        // Two PoolBuilders go on the root, each holding 3 shots: one of FireLong and one of
        // EnemyFireCurve.
        Pool(Pool(t, Shot("FireLong")), Shot("EnemyFireCurve"));
        var body = Flash(Obj("Body", t));
        Art(body, 40f);
        body.AddComponent<Explodable>();
        Obj("Trail", body).AddComponent<TrailRenderer>();
        Art(Obj("Shadow", t, 0f, -12f), 40f);
        Obj("Smoke", t).AddComponent<ParticleSystem>();
        Add<TrianoidControl>(t, c => { c.DestroyedExplosionEffect = BlastCircle(); c.ExplosionStar4 = _gunBlast; });
        t.AddComponent<PartLog>();
    });

    static GameObject BattleOrb() => Prefab("BattleOrb", o =>
    {
        Part(o, 32f, 10).AddComponent<CauseSentinelDamage>();
        var body = Flash(Obj("Body", o));
        Art(body, 32f);
        body.AddComponent<Explodable>();
        var beam = Beam();
        // The sentient prefab is built before the orb's script so it can be assigned to it. It
        // shares the orb's beam.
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
        o.AddComponent<PartLog>();
    });

    // A boss part: its art and box, its armour and, with gauge, a damage gauge.
    static GameObject Part(GameObject go, float size, int hits, bool gauge = true)
    {
        // The box is square, size by size, matching the art.
        Art(go, size);
        Box(go, size, size);
        Add<Armour>(go, a => a._HitsToKill = hits);
        if (gauge)
        {
            go.AddComponent<EnemyGauge>();
        }
        return go;
    }

    // A pool of enemy shots; the boss finds it by its prefab's name.
    static void Shots(GameObject go, string name, int size) => Add<PoolBuilder>(go, p =>
    {
        // Every call builds a new shot prefab, even for a name used before.
        p._poolabeGameObject = Shot(name);
        p._poolSize = size;
    });

    // A worm piece whose gun fires from its pool of shots.
    static GameObject Segment(string name, string shots, System.Type gun) => Prefab(name, s =>
    {
        // Segments are 12 units wide with 2 hits and a pool of 3 shots. The gun script comes in by
        // type.
        Flash(Part(s, 12f, 2));
        Shots(s, shots, 3);
        s.AddComponent(gun);
        // The three sprites all share one blank 12-unit sprite.
        Add<PythargSegment>(s, p => p.ShellDestroyedSprite = p.BodySprite = p.BoneSprite = Blank(12f));
        s.AddComponent<PartLog>();
    });
}

// The host's view of a boss part: logs each hit (the damage, the flash and the gauge bar under the
// part) and its fall.
public class PartLog : MonoBehaviour
{
    /// <summary>
    /// Set by a hit and cleared in LateUpdate, so several hits in one frame give a single log line.
    /// </summary>
    private bool _hit;

    void OnTakeDamage() => _hit = true;

    void OnDestroyed() => Debug.Log($"[{Time.frameCount}] {name} destroyed");

    // After the part has placed its gauge.
    void LateUpdate()
    {
        if (!_hit)
        {
            return;
        }
        _hit = false;
        // True only when a color effect on this object or a child is enabled. It is false when
        // there is none.
        bool flash = GetComponentInChildren<_2dxFX_Color>()?.enabled == true;
        // Looks through every Transform in the scene for one named EnemyGauge within 40 units of
        // this part, then takes the nearest. The result is null when there is none.
        Transform gauge = FindObjectsOfType<Transform>().Where(t => t.name == "EnemyGauge" && Vector2.Distance(t.position, transform.position) < 40f)
            .OrderBy(t => Vector2.Distance(t.position, transform.position)).FirstOrDefault();
        // Damage prints with no decimals, and the gauge width with at most one, such as "gauge 0.5
        // wide". The gauge part is left out when no gauge was found.
        Debug.Log($"[{Time.frameCount}] {name} hit, {GetComponent<Armour>().damagePercent:0}% damage{(flash ? ", flashing" : "")}{(gauge != null ? $", gauge {gauge.localScale.x:0.#} wide" : "")}");
    }
}
