/*
 * Drives an asteroid that falls from above the world's top edge to below its bottom, starting
 * ahead of the SentinelMotion object on the side it is heading toward. A linear DOTween move
 * carries it and destroys it on arrival. When a parent is destroyed, it bursts into four child
 * meteorites sent outward to points on a circle, with hits to kill set from ChildDamageAmount.
 * Children only flash red blast particles and never split. Run starts a parent; RunChild, called
 * by the parent, starts a child.
 */
using DG.Tweening;
using HyperSentinel;
using HyperSentinel.Mixer;
using UnityEngine;

// ==========================================
// <summary>
//     Class:  Meteorite.
//
//     Description:  Implements the Meteorite.
//     This is a classic asteroid enemy.
//
//     object = Meteorite
// </summary>
// ==========================================
[RequireComponent(typeof(SpriteRenderer))]
public class Meteorite : MonoBehaviour, ISpawnable, IMixerTaggable
{
    public ExplosionEffect _HitParticles;
    public ExplosionEffect _BlastParticles;
    public Meteorite _ChildMeteoritePrefab;

    public float RotateSpeedMin = 1f;
    public float RotateSpeedMax = 5f;
    public int ChildDamageAmount = 5;

    private const float BoundsOffset = 150f;

    private Armour _armour;
    private SentinelMotion _sentinel;
    private GameWorld _gameWorld;
    private Bounds _cameraBounds;
    /// <summary>
    /// Stored as a Vector2, so the z of each assigned target is dropped and the move ends at z = 0.
    /// </summary>
    private Vector2 _targetPosition = new Vector2(0f, 0f);   // x, y
    /// <summary>
    /// Set only by RunChild; it chooses blast over hit particles and stops children from splitting
    /// again.
    /// </summary>
    private bool _isChild;

    public MixerPlayerStat PlayerStat { get; set; }
    /// <summary>
    /// True while the GameObject is inactive.
    /// </summary>
    public bool IsAvailable { get { return (!gameObject.activeSelf); } }

    // ------------------------------------------
    // Awake
    // ------------------------------------------
    private void Awake()
    {
        _armour = GetComponent<Armour>();
        _gameWorld = FindObjectOfType<GameWorld>();
        _sentinel = FindObjectOfType<SentinelMotion>();
        // Read here: spawners call Run straight after Instantiate, before Start.
        _cameraBounds = CameraHelper.SceneCameraBounds;

        Rotate[] rotators = GetComponentsInChildren<Rotate>();
        foreach (var rotator in rotators)
        {
            // Each Rotate child gets its own speed between RotateSpeedMin and RotateSpeedMax.
            rotator.Speed = Random.Range(RotateSpeedMin, RotateSpeedMax);
        }
    }

    // ------------------------------------------
    // Run
    // ------------------------------------------
    public void Run()
    {
        // Without a SentinelMotion, the meteorite is left where it is and never moves.
        if (_sentinel == null)
            return;

        float fromX = 0f;
        float fromY = 0f;
        float toX = 0f;
        float toY = 0f;

        // Starts VerticalBounds above the world top and ends the same distance below the bottom,
        // so it crosses the full height.
        fromY = _gameWorld.maxBounds.y + _gameWorld.VerticalBounds;
        toY = _gameWorld.minBounds.y - _gameWorld.VerticalBounds;


        if (_sentinel.CurrentDirection == SentinelMotion.Direction.Left)
        {
            // Up to a full camera width ahead of the sentinel, e.g. sentinel x = 1000 moving right
            // with extents.x 480 gives a start between 1000 and 1960.
            fromX = _sentinel.transform.position.x - Random.Range(0f, _cameraBounds.extents.x * 2f);
        }
        else
        {
            fromX = _sentinel.transform.position.x + Random.Range(0f, _cameraBounds.extents.x * 2f);
        }

        int random = Random.Range(0, 2);//0 or 1
        if (random == 0)
        {
            // The path leans 50 to 250 units sideways, to the left or right.
            toX = fromX + Random.Range(50f, 250f);
        }
        else
        {
            toX = fromX - Random.Range(50f, 250f);
        }

        transform.position = new Vector3(fromX, fromY, 0f);
        _targetPosition = new Vector3(toX, toY, 0f);

        // Longer times give slower falls over the same distance.
        float moveTime = Random.Range(1f, 5f);//secs
        StartMove(moveTime);
    }

    private void RunChild(Vector3 position, float targetRadius, float targetAngle)
    {
        _isChild = true;
        // Overwrites the armour's hit count with ChildDamageAmount, 5 by default.
        _armour._HitsToKill = ChildDamageAmount;
        transform.position = position;

        // The target lies targetRadius away from the parent's position, on a circle at
        // targetAngle.
        _targetPosition = SpriteHelper.GetPositionOnCircle(transform.position, targetRadius, targetAngle);
        float moveTime = Random.Range(1f, 3f);//secs
        StartMove(moveTime);
    }

    // ------------------------------------------
    // OnTakeDamage
    // ------------------------------------------
    private void OnTakeDamage()
    {
        AnimateHitParticles(transform.position, Color.white);
    }

    // ------------------------------------------
    // OnDestroyed
    // ------------------------------------------
    private void OnDestroyed()
    {
        if (_isChild)
        {
            AnimateBlastParticles(transform.position, Color.red);
        }
        else
        {
            AnimateHitParticles(transform.position, Color.white);
        }

        if (!_isChild)
        {
            GenerateMeteorite();
        }

        // false kills the move without completing it, so its OnComplete Destroy does not also
        // fire.
        transform.DOKill(false);
        Destroy(gameObject);
    }

    // ------------------------------------------
    // StartMove
    // ------------------------------------------
    private void StartMove(float duration)
    {
        transform.DOMove(_targetPosition, duration)
                 .SetEase(Ease.Linear)
                 .OnComplete(() => Destroy(gameObject));
    }

    // ------------------------------------------
    // AnimateHitParticles
    // ------------------------------------------
    private void AnimateHitParticles(Vector3 hitPosition, Color particleColour)
    {
        if (_HitParticles == null)
            return;

        ExplosionEffect particles = Instantiate(_HitParticles);
        if (particles == null)
            return;

        particles.transform.position = hitPosition;
        particles.Colourize(particleColour);
        particles.Animate();
    }

    // ------------------------------------------
    // AnimateBlastParticles
    // ------------------------------------------
    private void AnimateBlastParticles(Vector3 hitPosition, Color particleColour)
    {
        if (_BlastParticles == null)
            return;

        // Only a prefab of the circle blast type can play and be reversed; any other type is
        // skipped.
        if (!(_BlastParticles is ExplosionCircleBlastAnimator))
            return;

        ExplosionCircleBlastAnimator particles = Instantiate(_BlastParticles) as ExplosionCircleBlastAnimator;
        if (particles == null)
            return;

        particles.transform.position = hitPosition;
        particles.Colourize(particleColour);
        // After 0.25 s of unscaled time, the blast plays back.
        particles.Animate();

        // Kill after time.
        DOVirtual.DelayedCall(0.25f, () => particles.AnimateBack(), true);
    }

    // ------------------------------------------
    // GenerateMeteorite
    // ------------------------------------------
    private void GenerateMeteorite()
    {
        if (_ChildMeteoritePrefab == null)
        {
            Debug.Log("_ChildMeteoritePrefab not set");
            return;
        }

        // Always four children, each started from the parent's current position.
        for (int i = 0; i < 4; i++)
        {
            Meteorite meteoriteObject = Instantiate(_ChildMeteoritePrefab);
            if (meteoriteObject != null)
            {
                float scale = Random.Range(1f, 1.5f);
                meteoriteObject.transform.localScale = new Vector3(scale, scale, scale);

                // Angles spread with the index: child 0 always gets 0, child 1 gets 20–110, child
                // 2 gets 40–220 and child 3 gets 60–330, so the ranges can overlap.
                float targetAngle = i * Random.Range(20f, 110f);
                // The radius is 1.25 camera half-heights, e.g. a half-height of 270 gives 337.5.
                float targetRadius = (_cameraBounds.extents.y * 1.25f);
                meteoriteObject.RunChild(transform.position, targetRadius, targetAngle);
            }
        }
    }
}
