/*
 * Drives the Alienoid once it is placed. Awake caches its own components and the scene's score,
 * sound, gameplay and camera objects. StartMove loops the flight with DOTween, and Update fires
 * through the flesh only while that flight runs. OnTakeDamage handles each hit: score, multiplier,
 * gauge, a colour flash and boss-run bonuses. OnDestroyed stops the flight and starts Explode,
 * which sets HasTerminated and then removes the object half a second later.
 */
using System.Collections;
using DG.Tweening;
using HSGlobals;
using HyperSentinel.Controller;
using UnityEngine;

/// <summary>
/// Level 12's second stage, spawned by MechoidControl: flies a figure of eight around where it
/// lands, firing alien missiles through its AlienoidFlesh. MechoidControl polls it until it is both
/// destroyed and terminated (its explosion over), so it removes itself only a moment after that.
/// </summary>
public class AlienoidMaster : MonoBehaviour
{
    public float MoveTime = 6f;
    public float XCurveDistance = 150f;
    public float YCurveDistance = 75f;
    public int HitScore = 3;

    private Armour _armour;
    private AlienoidFlesh _flesh;
    private SpriteRenderer _renderer;
    private _2dxFX_Color _colourMask;
    private EnemyGauge _enemyGauge;
    private ScoreHandler _scoreHandler;
    private SoundFxPlayer _soundPlayer;
    private GameplayManager _gameplayManager;
    private GameCamera _gameCamera;
    private Sequence _moveSequence;
    private bool _isMoving;
    private bool _hasTerminated;

    /// <summary>
    /// Destruction is read from the Armour, so it is true as soon as the armour gives out, before
    /// the explosion finishes.
    /// </summary>
    public bool IsDestroyed => _armour.destroyed;

    public bool HasTerminated => _hasTerminated;

    void Awake()
    {
        _armour = GetComponent<Armour>();
        _flesh = GetComponent<AlienoidFlesh>();
        _renderer = GetComponent<SpriteRenderer>();
        _colourMask = GetComponent<_2dxFX_Color>();
        _enemyGauge = GetComponent<EnemyGauge>();
        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();

        GameObject game = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }

        GameObject mainCamera = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.MainCamera);
        if (mainCamera != null)
        {
            _gameCamera = mainCamera.GetComponent<GameCamera>();
        }
    }

    void Update()
    {
        // Shots need all of these: the flight has started, the armour still holds, and the flesh
        // reports that its last shot is long enough ago. The flesh's own timer sets the rate of
        // fire.
        if (_isMoving && !IsDestroyed && _flesh != null && _flesh.HasLastFireTimeElapsed)
        {
            _flesh.Fire();
        }
    }

    void LateUpdate()
    {
        if (_enemyGauge != null)
        {
            // The gauge is moved in LateUpdate, after the path tween has moved the body this
            // frame, so it follows the current position.
            _enemyGauge.UpdatePosition(transform.position);
        }
    }

    /// <summary>
    /// Each figure of eight ends where it began and starts the next one without the delay.
    /// </summary>
    public void StartMove(float afterDelay)
    {
        _isMoving = true;

        // The path is rebuilt from wherever the body is now. With the default 150 and 75 and a
        // start at (0,0), it runs (150,75), (300,0), (150,-75), (0,0), then (-150,75), (-300,0),
        // (-150,-75), (0,0), smoothed through those points by the Catmull-Rom curve.
        Vector3 p = transform.position;
        float x = XCurveDistance;
        float y = YCurveDistance;
        Vector3[] path =
        {
            p + new Vector3(x, y), p + new Vector3(2f * x, 0f), p + new Vector3(x, -y), p,
            p + new Vector3(-x, y), p + new Vector3(-2f * x, 0f), p + new Vector3(-x, -y), p
        };

        _moveSequence = DOTween.Sequence();
        _moveSequence.AppendInterval(afterDelay);
        _moveSequence.Append(transform.DOPath(path, MoveTime, PathType.CatmullRom).SetEase(Ease.InOutSine));
        // The callback starts a fresh sequence and overwrites _moveSequence, so OnDestroyed only
        // ever needs to kill the latest one.
        _moveSequence.AppendCallback(() => StartMove(0f));
    }

    void OnTakeDamage()
    {
        // The multiplier is credited only while the game is in its BossBattle state; score and
        // feedback follow on every hit regardless.
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
            PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(1);
        }

        if (_scoreHandler != null)
        {
            _scoreHandler.UpdateScore(HitScore, false);
        }

        _soundPlayer.Play("AlienoidHit");
        StartCoroutine(AnimateHit(0.2f));

        if (_enemyGauge != null)
        {
            _enemyGauge.Display(_renderer.bounds, _armour.damagePercent);
        }

        // Whole tens of damage below 100 drop a bonus burst, valued by the tens digit. For
        // example, 40 percent gives value level 4.
        if (_gameplayManager.IsBossRunMode && _armour.damagePercent < 100 && _armour.damagePercent % 10 == 0)
        {
            GenerateBossRunBonus((int)(_armour.damagePercent * 0.1f));
        }
    }

    private void GenerateBossRunBonus(int valueLevel)
    {
        // The integer overload of Random.Range excludes its upper bound, so each burst has 2 to 5
        // bonuses.
        int count = Random.Range(2, 6);
        for (int i = 0; i < count; i++)
        {
            GameObject bonus = SpriteHelper.CreateGameObjectFromPrefabResource(GameGlobals.PrefabPaths.PowerUps + "PowerUp-Bonus", transform.position);
            PowerUp powerUp = bonus.GetComponent<PowerUp>();
            powerUp.BouncingPowerUp = true;
            powerUp.AllowCollectionDelay = 0.1f;
            powerUp.SetBossRunBouncingScore(valueLevel);
            powerUp.ApplyImpulse(500f, 2000f);
            powerUp.SetTimeout(7f);
        }
    }

    /// <summary>
    /// The colour mask stays enabled for animTime seconds as the hit flash. Without the mask
    /// component there is no flash.
    /// </summary>
    private IEnumerator AnimateHit(float animTime)
    {
        if (_colourMask == null)
        {
            yield break;
        }

        _colourMask.enabled = true;
        yield return new WaitForSeconds(animTime);
        _colourMask.enabled = false;
    }

    void OnDestroyed()
    {
        // Movement and firing stop before the explosion, so no shots leave a dying body.
        _isMoving = false;
        if (_moveSequence != null)
        {
            _moveSequence.Kill();
        }

        if (_enemyGauge != null)
        {
            _enemyGauge.Destroy();
        }

        StartCoroutine(Explode());
    }

    private IEnumerator Explode()
    {
        _soundPlayer.Play("AlienoidScream", 0f);
        // Eight blasts, alternating between explosion and small fire, 0.15 seconds apart, take
        // about 1.2 seconds before the final blast.
        for (int i = 0; i < 8; i++)
        {
            GroundExplosion.CreateExplosion(_renderer, i % 2 == 0 ? GroundExplosion.ParticleAnimationType.Explosion : GroundExplosion.ParticleAnimationType.FireSmall, true, 2f);
            yield return new WaitForSeconds(0.15f);
        }

        _soundPlayer.Play("ExplosionAlienoid", 0f);
        if (_gameCamera != null)
        {
            _gameCamera.Shake(12f);
        }
        ControllerHelper.Base().VibrateStart(VibrateIntensity.Extreme);

        _renderer.enabled = false;
        // HasTerminated is set before the delayed Destroy, so the poller can see it for about half
        // a second while the object still exists.
        _hasTerminated = true;
        Destroy(gameObject, 0.5f);
        EnemyExplosion.Create(transform, EnemyExplosion.EnemyExplosionTypes.StarAlien);
    }
}
