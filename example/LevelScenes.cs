// The LevelNN scenes: the objects, tags and components a level's scripts look up, the prefabs
// they instantiate (blank placeholder art), and a host log of the play state and the ship's flight.
using System;
using HSGlobals;
using UnityEngine;
using Option = HSGlobals.GameGlobals.MenuOptionType;

public static partial class Scenes
{
    const float ViewSize = 90f;
    const float WorldHeight = 80f;

    // The level's enemy shot and gun explosion prefabs.
    static GameObject _enemyShot, _gunBlast;

    // Per level: the world's half-width, its ground targets and the hits each one takes.
    static readonly (float halfWidth, int targets, int hits)[] Levels =
    {
        (800f, 3, 3), (800f, 4, 3), (900f, 4, 3), (900f, 5, 4), (1000f, 5, 4), (1000f, 6, 4),
        (1100f, 6, 4), (1100f, 7, 5), (1200f, 7, 5), (1200f, 8, 5), (1300f, 8, 5), (1300f, 9, 6)
    };

    // Formation layouts: the slots the enemies take, relative to the formation.
    static readonly Vector2[][] Patterns =
    {
        new[] { new Vector2(-30f, 0f), new Vector2(-10f, 0f), new Vector2(10f, 0f), new Vector2(30f, 0f) },
        new[] { new Vector2(0f, 20f), new Vector2(-20f, 0f), new Vector2(20f, 0f), new Vector2(0f, -20f) }
    };

    static readonly (string name, PowerUp.PowerUpKind kind, int score)[] PowerUps =
    {
        ("PowerUp-Bonus", PowerUp.PowerUpKind.Score, 200), ("PowerUp-Mega-Bonus", PowerUp.PowerUpKind.Score, 1000),
        ("PowerUp-Energy", PowerUp.PowerUpKind.Energy, 0), ("PowerUp-Invincible", PowerUp.PowerUpKind.Invincible, 0),
        ("PowerUp-SmartBomb", PowerUp.PowerUpKind.SmartBomb, 0)
    };

    static partial void RegisterLevels()
    {
        for (int level = 1; level <= Levels.Length; level++)
        {
            int n = level;
            EngineHost.RegisterScene($"Level{n:00}", () => Level(n));
        }
    }

    static void Level(int level)
    {
        var (halfWidth, targets, hits) = Levels[level - 1];
        // The same input gives the same run.
        UnityEngine.Random.InitState(level);
        SceneUtils.LoadLocalizations();
        // Started straight from the host, the level is the player's current one, as the menu sets it.
        PlayerSettings player = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);
        if (player.CurrentLevel != level)
        {
            player.StartNewGame(level);
        }
        // Nor has anyone signed in yet: the player does so with the pad, as at the title's first press.
        if (PlatformUserManager.GetActiveUser() == null)
        {
            PlatformUserManager.SetUserAndInputDevice(PlatformUserManager.FindUserByController(Pad), Pad);
        }

        var camera = Obj("Main Camera", tag: GameGlobals.GameObjectTags.MainCamera);
        Add<Camera>(camera, c => c.orthographicSize = ViewSize);
        Add<GameCamera>(camera);

        var hud = Obj("HUD", null, 0f, -5000f, GameGlobals.GameObjectTags.HUD);
        Add<Camera>(hud, c => c.orthographicSize = ViewSize);
        foreach (Type handler in new[] { typeof(ScoreHandler), typeof(MultiplierHandler), typeof(MessageBannerHandler), typeof(GameOverHandler) })
        {
            hud.AddComponent(handler);
        }
        // The pause menu: the title's settings menu with music, sound and the controls page.
        var pause = Menu("MenuPause", MenuType.Settings, typeof(SettingsOptionsRun),
            Row("OptionMusic", "music", Option.Music, Option.PauseControls, Option.Sound),
            Row("OptionSound", "sound", Option.Sound, Option.Music, Option.PauseControls),
            Row("OptionControls", "controls", Option.PauseControls, Option.Sound, Option.Music));
        Add<MusicSetting>(pause.transform.Find("OptionMusic").gameObject);
        Add<SoundSetting>(pause.transform.Find("OptionSound").gameObject);
        pause.transform.SetParent(hud.transform, false);
        pause.transform.localPosition = new Vector3(240f, 0f, 0f);
        ControlsMenu().transform.SetParent(hud.transform, false);
        Add<PauseHandler>(hud, p => p.PauseMenu = pause.GetComponent<MenuSelector>());
        Add<TargetHandler>(hud, t => t._targetImage = new Texture2D(8, 8));
        Add<TimeHandler>(hud, t => t._seperatorImage = new Texture2D(2, 8));
        var gauge = Obj("EnergyGauge", hud, -140f, -75f);
        Art(Obj("EdgeFader", gauge), 1f);
        Add<EnergyGauge>(gauge);

        _enemyShot = Shot("EnemyShot");
        _gunBlast = Prefab("GunExplosion", Fx<ExplosionParticles>);
        Resource(GameGlobals.PrefabPaths.EnemyEffects, "EnemyExplosion", e => Fx<EnemyExplosion>(e));
        foreach (var p in PowerUps)
        {
            Resource(GameGlobals.PrefabPaths.PowerUps, p.name, u => { Art(u, 8f); Box(u, 8f, 8f); Add<PowerUp>(u, k => { k.Kind = p.kind; k.Score = p.score; }); });
        }
        var droid = Prefab("Powerdroid", d => { Art(d, 8f); Box(d, 8f, 8f); d.AddComponent<Powerdroid>(); }).GetComponent<Powerdroid>();

        // The world comes first: the scripts that read its bounds in their Start run after its own.
        var world = Obj("GameWorld");
        Obj("LevelBoundaryLeft", world, -halfWidth);
        Obj("LevelBoundaryRight", world, halfWidth);
        Add<GameWorld>(world, w => w.VerticalBounds = WorldHeight);

        var game = Obj("Game", tag: GameGlobals.GameObjectTags.Game);
        // Unplugging the pad shows the disconnect prompt, as on the title.
        Add<ControllerManager>(game);
        var manager = Add<GameplayManager>(game, g =>
        {
            g.GameOverZoomPercent = 50f;
            g._SentinelExplosionPrefab = Prefab("SentinelExplosion", Fx<ExplosionHyper>);
            g._SentinelExplosion2Prefab = Prefab("SentinelExplosion2", Fx<ExplosionParticles>);
        });
        AddBoss(level, manager);
        Add<PoolBuilder>(Obj("SurgePooler", game), p => { p._poolabeGameObject = HordePrefab(); p._poolSize = 4; });
        Add<SurgeManager>(game, s => s.PowerdroidPrefab = droid);
        Add<PowerUpManager>(game, m =>
        {
            Func<string, GameObject> powerUp = name => Resources.Load<GameObject>(GameGlobals.PrefabPaths.PowerUps + "PowerUp-" + name);
            m.PowerUpScore = powerUp("Bonus");
            m.PowerUpEnergy = powerUp("Energy");
            m.PowerUpInvincible = powerUp("Invincible");
            m.PowerUpSmartBomb = powerUp("SmartBomb");
        });
        Add<AttackDirector>(Obj("AttackDirector", game, tag: GameGlobals.GameObjectTags.AttackDirector), d =>
        {
            d._Formations = new[] { FormationPrefab() };
            d._PowerdroidPrefab = droid;
            // The first formation comes while the first ground targets are being fought.
            d._NextFormationDelay = 6f;
        });
        Add<LevelLog>(game, l => l.HalfWidth = halfWidth);

        var ship = Obj("Sentinel", tag: GameGlobals.GameObjectTags.Sentinel);
        Art(ship);
        Add<Rigidbody2D>(ship, b => b.isKinematic = true);
        Box(ship, 16f, 6f);
        Art(Obj("Thruster", ship, -10f, 0f), 4f);
        Add<PoolBuilder>(Obj("ThrustPooler", ship), p =>
        {
            p._poolabeGameObject = Prefab("ThrustTrail", t => { Art(t, 4f); t.AddComponent<ThrustTrailFX>(); });
            p._poolSize = 8;
        });
        Art(Obj("Boost", ship, -12f, 0f), 6f).gameObject.AddComponent<EngineBoostFX>();
        var swirl = Prefab("Swirl", s => { Art(s, 24f); s.AddComponent<Swirl>(); }).GetComponent<Swirl>();
        ship.AddComponent<SentinelActions>();
        ship.AddComponent<SentinelInput>();
        Add<SentinelMotion>(ship, m => m._FlipSwirl = m._DodgeSwirl = swirl);
        ship.AddComponent<SentinelRender>();
        ship.AddComponent<SentinelWarp>();
        ship.AddComponent<SentinelCollider>();
        Add<WeaponControl>(ship, w => w._ShotPrefab = Prefab("SentinelShot", s => { Art(s, 4f); Box(s, 12f, 3f); }));

        // Ground targets stand evenly across the world at three heights, each with a gun.
        var destroyer = Obj("Destroyer", tag: GameGlobals.GameObjectTags.Destroyer);
        Art(Obj("Hull", destroyer, 0f, -WorldHeight - 10f), 64f);
        for (int i = 0; i < targets; i++)
        {
            float x = 250f + 2f * halfWidth * i / targets;
            var target = Obj("GroundTarget" + (i + 1), destroyer, x > halfWidth ? x - 2f * halfWidth : x, new[] { 0f, 40f, -40f }[i % 3]);
            GroundTarget(level, i, target, hits);
            target.AddComponent<TargetDisplay>();
        }
        destroyer.AddComponent<DestructSequence>();

        Add<CurtainRender>(Art(Obj("Curtain", Obj("Curtains", tag: GameGlobals.GameObjectTags.Curtains)), 1f).gameObject);
        var light = Obj("SceneLight", tag: GameGlobals.GameObjectTags.SceneLight);
        light.AddComponent<Light>();
        light.AddComponent<SceneLight>();
        LevelKit(level, world);
        AddSurge(level, game);
    }

    static void Box(GameObject go, float width, float height) =>
        Add<BoxCollider2D>(go, c => { c.size = new Vector2(width, height); c.isTrigger = true; });

    // An armoured gun that shoots at the ship from its pool of enemy shots.
    static void Cannon(GameObject go, float size, int hits, float fireRate)
    {
        Art(go, size);
        Box(go, size, size);
        Add<Armour>(go, a => a._HitsToKill = hits);
        go.AddComponent<Animator>();
        Add<PoolBuilder>(go, p => { p._poolabeGameObject = _enemyShot; p._poolSize = 3; });
        go.AddComponent<EnemyGauge>();
        Add<SingleCannon>(go, c => { c._fireRate = fireRate; c._destroyedExplosionPrefab = _gunBlast; });
    }

    // An animated effect: its art, an Animator and the effect's script.
    static void Fx<T>(GameObject go) where T : Component
    {
        Art(go, 8f);
        go.AddComponent<Animator>();
        go.AddComponent<T>();
    }

    // A prefab the game loads from Resources by path.
    static void Resource(string folder, string name, Action<GameObject> build) =>
        Resources.Register(folder + name, Prefab(name, build));

    static GameObject HordePrefab() => Prefab("Horde", h =>
    {
        Art(h, 12f);
        Box(h, 12f, 8f);
        h.AddComponent<Armour>()._HitsToKill = 1;
        h.AddComponent<CauseSentinelDamage>();
        Art(Obj("Shadow", h, 0f, -6f), 12f).gameObject.AddComponent<EnemyShadow>();
        h.AddComponent<Horde>();
    });

    static Formation FormationPrefab()
    {
        var enemy = Prefab("Enemy", e =>
        {
            Art(Obj("Body", e), 12f);
            Art(Obj("Shadow", e, 0f, -6f), 12f);
            Box(e, 12f, 8f);
            e.AddComponent<Armour>()._HitsToKill = 1;
            e.AddComponent<CauseSentinelDamage>();
            e.AddComponent<Animator>();
            Add<PoolBuilder>(e, p => { p._poolabeGameObject = _enemyShot; p._poolSize = 2; });
            Add<Enemy>(e, n => n._HitScore = 10);
        }).GetComponent<Enemy>();
        var patterns = Array.ConvertAll(Patterns, slots => Prefab("Pattern", p =>
        {
            foreach (Vector2 slot in slots)
            {
                Obj("Slot", p, slot.x, slot.y);
            }
            p.AddComponent<FormationPattern>();
        }).GetComponent<FormationPattern>());
        return Prefab("Formation", f => Add<Formation>(f, n => { n._PatternTypes = patterns; n._EnemyTypes = new[] { enemy }; })).GetComponent<Formation>();
    }
}

// The host's view of a level: logs the play state, the time scale and the ship's flight (facing,
// climb or dive, boost, a wrap across the world's edge) as they change, with the camera's x.
public class LevelLog : MonoBehaviour
{
    public float HalfWidth;

    private GameplayManager _game;
    private SentinelMotion _ship;
    private string _state;
    private string _flight;
    private float _timeScale = 1f;
    private float _lastX;

    void Awake()
    {
        _game = GetComponent<GameplayManager>();
        _ship = FindObjectOfType<SentinelMotion>();
    }

    void LateUpdate()
    {
        if (_game.CurrentState.ToString() != _state)
        {
            _state = _game.CurrentState.ToString();
            Debug.Log($"[{Time.frameCount}] Play state: {_state}");
        }
        if (Time.timeScale != _timeScale)
        {
            _timeScale = Time.timeScale;
            Debug.Log($"[{Time.frameCount}] Time scale: {_timeScale}");
        }
        Vector3 at = _ship.transform.position;
        string flight = _ship.CurrentDirection + (_ship.upDown > 0f ? ", climbing" : _ship.upDown < 0f ? ", diving" : "") + (_ship.IsBoosting ? ", boosting" : "");
        if (flight != _flight || Mathf.Abs(at.x - _lastX) > HalfWidth)
        {
            _flight = flight;
            Debug.Log($"[{Time.frameCount}] Ship: {flight} at ({at.x:0}, {at.y:0}), camera x {Camera.main.transform.position.x:0}");
        }
        _lastX = at.x;
    }
}
