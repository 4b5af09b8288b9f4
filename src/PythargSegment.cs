/*
 * Each piece's movement, visibility and life cycle. MoveIntoView records the start height and
 * begins a DOTween path sweep that re-queues itself, reversing direction each time, until Explode
 * kills it. Update reads the current height to pick the display state, then sets sorting order,
 * collider and flesh fire from that state and the segment state. OnTakeDamage and OnDestroyed
 * react to a hit and to losing a stage. SetNextSegmentState moves a waiting piece on, and
 * Terminate starts the delayed explosion.
 */
using System.Collections;
using DG.Tweening;
using HSGlobals;
using UnityEngine;

/// <summary>
/// One piece of the level-8 worm (head, body or tail), made and driven by PythargControl. Each
/// piece sweeps across the world and back, weaving up and down, and trails the one ahead by its
/// start delay. Passing the top of a curve it dives behind, passing the bottom it comes back in
/// front; only in front can it be hit or fire. A body or tail piece loses its shell to its Armour
/// and waits for the others, grows flesh that fires, loses that to bone and waits again, then
/// explodes TerminationExplosionDelay seconds after the last stage. The head explodes on request.
/// </summary>
public class PythargSegment : MonoBehaviour
{
    public enum SegmentState { Shell, ShellDestroyed, Body, Bone, Destroyed }

    public enum DisplayState { Behind, Front }

    public Sprite ShellDestroyedSprite;
    public Sprite BodySprite;
    public Sprite BoneSprite;
    public int HitScore = 1;
    public float TerminationExplosionDelay = 0.5f;

    // Set by PythargControl.
    public float YCurveDistance;
    public float VerticalDisplayStateDistance;
    public float MoveTime;
    public int NumberOfCurves;

    private Armour _armour;
    private Collider2D _collider;
    private SpriteRenderer _renderer;
    private _2dxFX_Color _colourMask;
    private EnemyGauge _enemyGauge;
    private PythargFlesh _flesh;
    private ScoreHandler _scoreHandler;
    private SoundFxPlayer _soundPlayer;
    private GameplayManager _gameplayManager;
    private Sequence _moveSequence;
    private float _startY;
    private int _frontSortingOrder;

    public SegmentState CurrentSegmentState { get; private set; }

    public DisplayState CurrentDisplayState { get; private set; } = DisplayState.Front;

    public bool IsDestroyed => CurrentSegmentState == SegmentState.Destroyed;

    void Awake()
    {
        _armour = GetComponent<Armour>();
        _collider = GetComponent<Collider2D>();
        _renderer = GetComponent<SpriteRenderer>();
        _colourMask = GetComponent<_2dxFX_Color>();
        _enemyGauge = GetComponent<EnemyGauge>();
        _flesh = GetComponent<PythargFlesh>();
        _scoreHandler = FindObjectOfType<ScoreHandler>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        // The prefab's sorting order counts as the front order; behind uses ten less.
        _frontSortingOrder = _renderer.sortingOrder;

        GameObject game = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }
    }

    void Update()
    {
        // Between plus and minus VerticalDisplayStateDistance neither branch runs, so the piece
        // keeps its last display state until it crosses the other threshold.
        float y = transform.position.y;
        if (y > VerticalDisplayStateDistance)
        {
            CurrentDisplayState = DisplayState.Behind;
        }
        else if (y < -VerticalDisplayStateDistance)
        {
            CurrentDisplayState = DisplayState.Front;
        }

        bool inFront = CurrentDisplayState == DisplayState.Front;
        _renderer.sortingOrder = inFront ? _frontSortingOrder : _frontSortingOrder - 10;

        bool hittable = CurrentSegmentState == SegmentState.Shell || CurrentSegmentState == SegmentState.Body;
        if (_collider != null)
        {
            // Only a piece in front, in Shell or Body, with armour that is not destroyed can be
            // hit; Bone, ShellDestroyed and Destroyed pieces pass through.
            _collider.enabled = inFront && hittable && _armour != null && !_armour.destroyed;
        }

        // Flesh fires only while the piece is in front in the Body stage, and only once its own
        // fire interval has elapsed.
        if (inFront && CurrentSegmentState == SegmentState.Body && _flesh != null && _flesh.HasLastFireTimeElapsed)
        {
            _flesh.Fire();
        }
    }

    void LateUpdate()
    {
        if (_enemyGauge != null)
        {
            _enemyGauge.UpdatePosition(transform.position);
        }
    }

    public void MoveIntoView(float startX, float offset)
    {
        // Captured once, so every later sweep weaves about the same base height.
        _startY = transform.position.y;
        Sweep(startX, offset);
    }

    /// <summary>
    /// Crosses from fromX to -fromX in MoveTime through NumberOfCurves waves between the start
    /// height and its mirror about y = 0, then turns back.
    /// </summary>
    private void Sweep(float fromX, float afterDelay)
    {
        // The swing points across y = 0. For example, a piece starting at 3 with YCurveDistance 6
        // swings down to -3.
        float swing = _startY > 0f ? -YCurveDistance : YCurveDistance;
        int steps = NumberOfCurves * 2;
        Vector3[] path = new Vector3[steps];
        for (int i = 1; i <= steps; i++)
        {
            // With fromX 10, two curves (four points) and start height 3, the points are (5,-3),
            // (0,3), (-5,-3), (-10,3). Odd points take the swung height, and the last point lands
            // at -fromX.
            path[i - 1] = new Vector3(fromX - 2f * fromX * i / steps, i % 2 == 1 ? _startY + swing : _startY, transform.position.z);
        }

        // A positive fromX means the piece travels leftward.
        _renderer.flipX = fromX > 0f;
        _moveSequence = DOTween.Sequence();
        _moveSequence.AppendInterval(afterDelay);
        _moveSequence.Append(transform.DOPath(path, MoveTime, PathType.CatmullRom).SetEase(Ease.Linear));
        // Each sweep ends by starting the reverse sweep with no delay, replacing _moveSequence.
        // Only a kill of the current sequence stops the loop.
        _moveSequence.AppendCallback(() => Sweep(-fromX, 0f));
    }

    public void SetNextSegmentState()
    {
        switch (CurrentSegmentState)
        {
            case SegmentState.ShellDestroyed:
                // Resetting the armour lets the collider check in Update pass again for the flesh
                // stage.
                _armour.Reset();
                CurrentSegmentState = SegmentState.Body;
                SetSprite(BodySprite);
                break;

            // Any state other than ShellDestroyed and Bone is left unchanged.
            case SegmentState.Bone:
                Terminate();
                break;
        }
    }

    public void ExplodeHead()
    {
        Terminate();
    }

    void OnTakeDamage()
    {
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
            PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentMultiplier.TargetDestroyed(1);
        }

        if (_scoreHandler != null)
        {
            _scoreHandler.UpdateScore(HitScore, false);
        }

        _soundPlayer.Play("Thud");
        StartCoroutine(AnimateHit(0.2f));

        if (_enemyGauge != null)
        {
            // The gauge is drawn around the sprite's current bounds.
            _enemyGauge.Display(_renderer.bounds, _armour.damagePercent);
        }
    }

    // Each stage lost waits here until PythargControl moves every piece on together.
    void OnDestroyed()
    {
        if (CurrentSegmentState == SegmentState.Shell)
        {
            CurrentSegmentState = SegmentState.ShellDestroyed;
            SetSprite(ShellDestroyedSprite);
            _soundPlayer.Play("ExplosionCrunch");
        }
        else if (CurrentSegmentState == SegmentState.Body)
        {
            CurrentSegmentState = SegmentState.Bone;
            SetSprite(BoneSprite);
            _soundPlayer.Play("Explosion5");
        }

        GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.Smoke, true, 1f);

        if (_gameplayManager.IsBossRunMode)
        {
            // The state has already advanced here, so losing the flesh (now Bone) yields level 8
            // and losing the shell yields level 4.
            GenerateBossRunBonus(CurrentSegmentState == SegmentState.Bone ? 8 : 4);
        }
    }

    private void GenerateBossRunBonus(int valueLevel)
    {
        // Two bouncing bonuses spawn at the piece's position and time out after seven seconds.
        for (int i = 0; i < 2; i++)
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

    private void SetSprite(Sprite sprite)
    {
        // A null sprite leaves the current one showing.
        if (sprite != null)
        {
            _renderer.sprite = sprite;
        }
    }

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

    private void Terminate()
    {
        // The state changes at once, so the collider and fire stop during the explosion delay.
        CurrentSegmentState = SegmentState.Destroyed;
        StartCoroutine(Explode());
    }

    private IEnumerator Explode()
    {
        // The piece keeps moving along its path until this delay ends.
        yield return new WaitForSeconds(TerminationExplosionDelay);

        if (_moveSequence != null)
        {
            _moveSequence.Kill();
        }
        if (_enemyGauge != null)
        {
            _enemyGauge.Destroy();
        }

        GroundExplosion.CreateExplosion(_renderer, GroundExplosion.ParticleAnimationType.Explosion, false, 2f);
        _soundPlayer.Play("Explosion8");
        // Unity destroys the object only after the current frame, so its transform is still valid
        // on the next line.
        Destroy(gameObject);
        EnemyExplosion.Create(transform, EnemyExplosion.EnemyExplosionTypes.StarRed);
    }
}
