// The level scenes' survival and surge parts: the enemies SurgeManager spawns and the alienoid
// pool, scenery that survival clears, level 2's hunter door, bonus saucers and spin mines, the
// mixer sidebars and the mixer manager prefab, and a host log of the surges.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HSGlobals;
using UnityEngine;
using UnityEngine.UI;
using Surge = SurgeManager.SurgeState;

public static partial class Scenes
{
    static void AddSurge(int level, GameObject game)
    {
        var beam = Beam();
        var hunter = Foe("Hunter", 2, h => h.AddComponent<Hunter>()).GetComponent<Hunter>();
        var surge = game.GetComponent<SurgeManager>();
        surge.SurgeRocket = Foe("SpinnerRocket", 0, r => r.AddComponent<SpinnerRocket>()).GetComponent<SpinnerRocket>();
        var fragment = Foe("MeteoriteFragment", 5, m => m.AddComponent<Meteorite>()).GetComponent<Meteorite>();
        surge.SurgeMeteorite = Foe("Meteorite", 3, m =>
        {
            m.transform.Find("Body").gameObject.AddComponent<Rotate>();
            Add<Meteorite>(m, r => r._ChildMeteoritePrefab = fragment);
        }).GetComponent<Meteorite>();
        surge.HunterPrefab = hunter;
        surge.SentientPrefab = Foe("Sentient", 3, e => Add<Sentient>(e, n => n.ExplosionBeamPrefab = beam)).GetComponent<Sentient>();
        surge.SauceroidPrefab = Foe("Sauceroid", 25, e =>
        {
            Art(Obj("Shell", e), 16f);
            Add<_2dxFX_Color>(Art(Obj("Alienoid", e), 8f).gameObject);
            e.AddComponent<EnemyGauge>();
            Add<SauceroidAnimation>(e, a =>
            {
                a.ExplosionBeamPrefab = beam;
                a.ExplosionParticlePrefab = beam.GetComponent<ExplosionBeamAnimator>();
                a.ExplosionTypeList = new List<GroundExplosion.ParticleAnimationType>();
            });
            e.AddComponent<Sauceroid>();
        }).GetComponent<Sauceroid>();
        surge.MixeroidPrefab = Foe("Mixeroid", 3, e => e.AddComponent<Mixeroid>()).GetComponent<Mixeroid>();
        Add<PoolBuilder>(game.transform.Find("SurgePooler").gameObject, p => { p._poolabeGameObject = Foe("AlienoidSurge", 1, a => a.AddComponent<AlienoidSurge>()); p._poolSize = 4; });

        // Scenery along the ground; survival clears all but the solid tower, and the ground targets.
        var world = GameObject.Find("GameWorld");
        foreach (var (name, x, solid) in new[] { ("Tower", -400f, true), ("Crane", 400f, false), ("Mast", 600f, false) })
        {
            var piece = Obj(name, world, x, -WorldHeight, GameGlobals.GameObjectTags.LevelObject);
            Art(piece, 24f);
            piece.AddComponent<LevelObject>();
            if (solid)
            {
                piece.AddComponent<SolidObject>();
            }
        }
        foreach (TargetDisplay target in GameObject.Find("Destroyer").GetComponentsInChildren<TargetDisplay>())
        {
            target.gameObject.tag = GameGlobals.GameObjectTags.LevelObject;
            target.gameObject.AddComponent<LevelObject>();
        }
        if (level == 2)
        {
            Add<HunterDoor>(Art(Obj("HunterDoor", world, 300f, 0f), 16f).gameObject.AddComponent<Animator>().gameObject, d => d._hunterPrefab = hunter);
            var saucer = Prefab("Alienoid", a => { Art(a, 16f); Box(a, 16f, 10f); Add<Alienoid>(a, n => n._HitScore = 100); });
            Add<AlienoidManager>(Obj("AlienoidManager", game), m => { m._AvailableAlienoids.Add(saucer.GetComponent<Alienoid>()); m._MinTimer = 10f; m._MaxTimer = 20f; });
            var mine = Foe("SpinMine", 1, m => Add<SpinMine>(m, s => s._ExplosionType = EnemyExplosion.EnemyExplosionTypes.PurpleBlast)).GetComponent<SpinMine>();
            Add<SpinMineManager>(Add<Armour>(Obj("SpinMines", world, -300f, 0f), a => a._HitsToKill = 3).gameObject, m => m.SpinMinePrefab = mine);
        }

        var hud = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.HUD);
        foreach (var (type, dock) in new[] { (MixerSidebar.SidebarTypes.EnemyTop5, MixerSidebar.SidebarDockPosition.TopLeft), (MixerSidebar.SidebarTypes.EnemyStats, MixerSidebar.SidebarDockPosition.TopRight) })
        {
            var bar = Obj("MixerSidebar-" + type, hud, tag: GameGlobals.GameObjectTags.MixerSidebar);
            var panel = Obj("SidebarPanel", bar);
            Add<RectTransform>(Obj("Background", panel), r => r.sizeDelta = new Vector2(60f, 40f));
            var text = Obj("TextArea", panel);
            text.AddComponent<Text>();
            Obj("ValueList", text).AddComponent<Text>();
            Add<MixerSidebar>(bar, s => { s.SidebarType = type; s.DockPosition = dock; });
        }
        Resource(GameGlobals.PrefabPaths.Mixer, "MixerManager", m => m.AddComponent<MixerManager>());
        game.AddComponent<SurgeLog>();
    }

    // An enemy: art, a trigger box, armour, ship damage, a body and a shadow, then its script.
    static GameObject Foe(string name, int hits, Action<GameObject> script) => Prefab(name, f =>
    {
        Art(f, 12f);
        Box(f, 12f, 8f);
        Add<Armour>(f, a => a._HitsToKill = hits);
        f.AddComponent<CauseSentinelDamage>();
        f.AddComponent<Rigidbody2D>();
        f.AddComponent<Animator>();
        Add<_2dxFX_Color>(Art(Obj("Body", f), 12f).gameObject);
        Art(Obj("Shadow", f, 0f, -6f), 12f).gameObject.AddComponent<EnemyShadow>();
        script(f);
    });

    // The host's calls that nothing in the game makes: "mixer:Call:viewer" (the streaming service
    // passing a viewer's call to the game's mixer manager), "waveclear" (SurgeManager.WaveClear)
    // and "alienoidsurge" (that state).
    public static void SurgeCommand(string command)
    {
        string[] parts = command.Split(':');
        if (parts[0] == "mixer")
        {
            Debug.Log($"[{Time.frameCount}] Viewer {parts[2]}: Mixer{parts[1]}");
            // The viewer steers a mixeroid at the ship.
            if (UnityEngine.Object.FindObjectOfType<MixerManager>()?.Call(parts[1], parts[2]) is Mixeroid mixeroid)
            {
                mixeroid.DirectionInput((UnityEngine.Object.FindObjectOfType<SentinelMotion>().transform.position - mixeroid.transform.position).normalized);
            }
        }
        else if (command == "waveclear")
        {
            SurgeManager.instance.StartCoroutine(SurgeManager.instance.WaveClear());
        }
        else
        {
            SurgeManager.instance.CurrentState = Surge.AlienoidSurge;
        }
    }
}

// The host's view of the surges: SurgeManager's state, its spawn ticks (with the wait to the next)
// and spawn clock, each enemy, droid and pickup as it comes and goes (with the viewer it is tagged
// with), the scene light, the scenery left and the sidebars shown.
public class SurgeLog : MonoBehaviour
{
    static readonly HashSet<Type> Watched = new HashSet<Type> { typeof(Horde), typeof(AlienoidSurge), typeof(Meteorite), typeof(SpinnerRocket), typeof(PowerUp),
        typeof(Powerdroid), typeof(Hunter), typeof(Sentient), typeof(Sauceroid), typeof(Mixeroid), typeof(Alienoid), typeof(SpinMine), typeof(Enemy) };
    static readonly FieldInfo NextTick = typeof(SurgeManager).GetField("_nextSurgeTime", BindingFlags.NonPublic | BindingFlags.Instance);
    static readonly FieldInfo ClockShift = typeof(SurgeManager).GetField("_waveCompletionAdjustTime", BindingFlags.NonPublic | BindingFlags.Instance);

    private readonly Dictionary<MonoBehaviour, string> _seen = new Dictionary<MonoBehaviour, string>();
    private SurgeManager _surge;
    private SceneLight _light;
    private string _state, _lit, _scenery, _sidebars;
    private float _nextTick, _clockShift;

    void Awake()
    {
        _surge = GetComponent<SurgeManager>();
        _light = FindObjectOfType<SceneLight>();
    }

    void LateUpdate()
    {
        float timer = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentTimer;
        Log(ref _state, "Surge state: " + _surge.CurrentState);
        float next = (float)NextTick.GetValue(_surge);
        // Ticks spawn in the surge states, but not in a mixer game, where the viewers do.
        if (next != _nextTick && _nextTick != 0f && _surge.CurrentState != Surge.Single && !GetComponent<GameplayManager>().IsMixerOn)
        {
            Debug.Log($"[{Time.frameCount}] Surge tick at {timer:0.0} s, next in {next - Time.time:0.00} s");
        }
        _nextTick = next;
        float shift = (float)ClockShift.GetValue(_surge);
        if (shift != _clockShift)
        {
            Debug.Log($"[{Time.frameCount}] Spawn clock set to {timer - shift:0.0} s");
        }
        _clockShift = shift;

        float light = _light.GetComponent<Light>().intensity;
        Log(ref _lit, "Scene light: " + (light >= _light.DayIntensity ? "day" : light < _light.NightIntensity + 0.01f ? "night" : "dimming"));
        Log(ref _scenery, "Scenery: " + string.Join(", ", GameObject.FindGameObjectsWithTag(GameGlobals.GameObjectTags.LevelObject).Select(o => o.name)));
        Log(ref _sidebars, "Sidebars: " + string.Join(" | ", FindObjectsOfType<MixerSidebar>().Select(s =>
            string.Join(": ", s.GetComponentsInChildren<Text>().Select(t => t.text.Replace("\n", ", "))))));

        var now = new HashSet<MonoBehaviour>(FindObjectsOfType<MonoBehaviour>().Where(c => Watched.Contains(c.GetType())));
        // A pooled one goes where it is put back; a destroyed one where it was last seen.
        foreach (MonoBehaviour gone in _seen.Keys.Where(c => !now.Contains(c)).ToList())
        {
            Debug.Log($"[{Time.frameCount}] {(gone != null ? Label(gone) : _seen[gone])} out");
            _seen.Remove(gone);
        }
        foreach (MonoBehaviour c in now)
        {
            if (!_seen.ContainsKey(c))
            {
                Debug.Log($"[{Time.frameCount}] {Label(c)} in");
            }
            _seen[c] = Label(c);
        }
    }

    static string Label(MonoBehaviour c)
    {
        string viewer = c.GetComponents<MonoBehaviour>().OfType<IMixerTaggable>().Select(t => t.PlayerStat?.NameTagText).FirstOrDefault(v => v != null);
        return $"{c.GetType().Name}{(c is PowerUp p ? " " + p.Kind : c is Powerdroid d ? " " + d.PowerdroidType : "")}"
            + $"{(viewer != null ? " of " + viewer : "")} at ({c.transform.position.x:0}, {c.transform.position.y:0})";
    }

    void Log(ref string last, string shown)
    {
        if (shown != last)
        {
            Debug.Log($"[{Time.frameCount}] {last = shown}");
        }
    }
}
