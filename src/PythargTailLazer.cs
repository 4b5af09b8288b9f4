/*
 * Fires a pooled rear laser shot from a segment when the sentinel is close and on the side the
 * sprite faces. Awake caches the sound player, the sentinel, this object's renderer and segment,
 * the scene's control object, and the PoolBuilder whose pooled object is named PythargRearFire.
 * Update gives up if the control or the segment is destroyed or the segment is drawn behind, then
 * checks range and the fire timer. Fire adds its own checks on the pool and segment state, stamps
 * the fire time, and then places and launches the shot.
 */
using UnityEngine;

public class PythargTailLazer : MonoBehaviour
{
    #region Private variables

    private SoundFxPlayer           _soundPlayer;
    private SentinelRender          _sentinel;
    private SpriteRenderer          _renderer;
    private PoolBuilder             _rearLazerPool;

    private PythargControl          _pythargControl;
    private PythargSegment          _pythargSegment;

    /// <summary>
    /// Time.time of the last shot; it is zero until the first shot, which HasLastFireTimeElapsed
    /// treats as ready to fire.
    /// </summary>
    private float                   _LastFireTime;

    #endregion

    #region Public variables

    /// <summary>
    /// Bounds of the random delay between shots, in seconds; with both at 0.5 the delay is fixed at
    /// 0.5.
    /// </summary>
    public float MinimumFireRate = 0.5f;
    public float MaximumFireRate = 0.5f;
    public float DetectionRadius = 175.0f;

    #endregion

    #region Private properties

    /// <summary>
    /// A fresh random delay is drawn on every read, so the threshold can change each frame; e.g.
    /// last shot at 10.0, now 10.6 and a drawn delay of 0.5 give 0.6 &gt; 0.5, so it is ready.
    /// </summary>
    bool HasLastFireTimeElapsed
    {
        get
        {
            if (_LastFireTime == 0)
                return true;

            if (Time.time - _LastFireTime > UnityEngine.Random.Range(MinimumFireRate, MaximumFireRate))
                return true;

            return false;
        }
    }

    /// <summary>
    /// True only when the sentinel is within DetectionRadius and lies on the side the sprite faces:
    /// left of this object when flipX is set, right of it otherwise.
    /// </summary>
    bool IsInDetectionRadius
    {
        get
        {
            if (_renderer == null || _sentinel == null)
                return false;

            bool detected = false;
            if (SpriteHelper.DistanceToLocation(_renderer.transform, _sentinel.transform.position) < DetectionRadius)
            {
                if (_renderer.flipX)
                    detected = (_sentinel.transform.position.x < transform.position.x);
                else
                    detected = (_sentinel.transform.position.x > transform.position.x);
            }

            return detected;
        }
    }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _soundPlayer                    = AudioUtils.GetSoundFxPlayer();
        _sentinel                       = FindObjectOfType<SentinelRender>();
        _renderer                       = GetComponent<SpriteRenderer>();

        _pythargControl                 = FindObjectOfType<PythargControl>();
        _pythargSegment                 = GetComponent<PythargSegment>();

        // Several PoolBuilders may sit on this object; the one whose pooled object is named
        // PythargRearFire is kept, and if more than one matches the last one wins. With no match,
        // _rearLazerPool stays null and Fire returns early.
        var pools = GetComponents<PoolBuilder>();
        foreach (var pool in pools)
        {
            if (pool._poolabeGameObject.name == "PythargRearFire")
            {
                _rearLazerPool          = pool;
            }
        }
    }

	private void Update ()
    {
        if (_pythargControl.IsDestroyed)
            return;

        if (_pythargSegment.IsDestroyed)
            return;
        
        if (_pythargSegment.CurrentDisplayState == PythargSegment.DisplayState.Behind)
            return;

        // The && means the fire-time property, and its random draw, is only read when the range
        // check passes.
        if (IsInDetectionRadius && HasLastFireTimeElapsed)
            Fire();
    }

    #endregion

    #region Fire

    void Fire()
    {
        if (_rearLazerPool == null)
            return;

        if (_rearLazerPool._poolSize == 0)
            return;

        if (_rearLazerPool.IsAnyAvailable == false)
            return;

        // Shots only come from a segment in the Shell state; this check runs before the time
        // stamp, so a blocked shot does not restart the delay.
        if (_pythargSegment.CurrentSegmentState != PythargSegment.SegmentState.Shell)
            return;

        // Stamped before taking from the pool, so the delay restarts even if the pooled object or
        // its EnemyFire is missing.
        _LastFireTime                   = Time.time;

        GameObject fire                 = _rearLazerPool.GetObjectFromPool();
        if (fire != null)
        {
            var enemyFire               = fire.GetComponent<EnemyFire>();
            if (enemyFire != null)
            {
                var renderer            = fire.GetComponent<TrailRenderer>();
                if (renderer != null)
                {
                    // Clearing the trail stops a reused pool object from drawing a streak from its
                    // previous position to the new spawn point.
                    renderer.Clear();
                }

                var spriteRenderer      = enemyFire.GetComponent<SpriteRenderer>();
                if (spriteRenderer != null)
                {
                    spriteRenderer.flipX= _renderer.flipX;
                }

                var localy              = transform.position.y;
                var localx              = transform.position.x;
                var localz              = transform.position.z;
                // The spawn point sits 5 units beyond the half-width of the segment's bounds on
                // the facing side; e.g. x = 100 with extents 20 gives 125 facing right and 75
                // facing left.
                if (_renderer.flipX)
                {
                    localx             -= _renderer.bounds.extents.x + 5;
                }
                else
                {
                    localx             += _renderer.bounds.extents.x + 5;
                }

                var local               = new Vector3(localx, localy, localz);
                fire.transform.position = local;

                // A unit vector along x that matches the facing, so the shot travels the way the
                // sprite points.
                var direction           = _renderer.flipX ? new Vector3(-1, 0) : new Vector3(1, 0);
                enemyFire.Fire(direction);
                _soundPlayer.Play("Lazer6");
            }
        }
    }

    #endregion
}
