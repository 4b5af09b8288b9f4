/*
 * Sends a rocket across the play area in a straight horizontal line and destroys it on arrival.
 * Run picks a launch mode, choosing one at random for Auto. The matching Launch method then places
 * the rocket beyond one side at a random height inside the world bounds and stores a target past
 * the far side. Run then plays a warning sound and starts the DOTween move. Awake must have cached
 * the game world, camera, renderer and shadow before Run is called.
 */
using UnityEngine;
using DG.Tweening;
using HyperSentinel.Mixer;

[RequireComponent(typeof(SpriteRenderer))]
public class SpinnerRocket : MonoBehaviour, ISpawnable, IMixerTaggable
{
    #region Private

    public enum LaunchType { CarrierRelative, SentinelRelative, Mixer, Auto }
    /// <summary>
    /// World-unit margin beyond the world bounds, so the rocket starts and ends outside them.
    /// </summary>
    private const float BoundsOffset = 150.0f;

    private EnemyShadow _shadow;
    private SoundFxPlayer _soundPlayer;
    private SpriteRenderer _spriteRenderer;
    private GameWorld _gameWorld;
    private SentinelMotion _sentinelMotion;
    private Camera _gameCamera;

    #endregion

    #region Public
    public LaunchType _launchType;
    public HSGlobals.GameGlobals.EnemySpeeds _attackSpeed = HSGlobals.GameGlobals.EnemySpeeds.Hyper;
    private Vector2 _targetPosition= new Vector2(0f, 0f); 
    #endregion

    #region IMixerTaggable
    public MixerPlayerStat PlayerStat { get; set; }
    #endregion

    #region ISpawnable Implementation
    /// <summary>
    /// Reports the rocket as free for reuse while its GameObject is inactive.
    /// </summary>
    public bool IsAvailable
    {
        get 
        {
            return !gameObject.activeSelf;
        }
    }
    #endregion

    #region Public Methods

    private void LaunchCarrierRelative()
    {
        float startX = 0;
        float startY = 0;
        float targetX = 0;
        float targetY = 0;

        // 0 launches from the left heading right with sprite and shadow unflipped; 1 mirrors this
        // from the right with both flipped.
        int LR = UnityEngine.Random.Range(0, 2);
        if (LR == 0)
        {
            startX = _gameWorld.minBounds.x - BoundsOffset;
            targetX = _gameWorld.maxBounds.x + BoundsOffset;

            _spriteRenderer.flipX = false;
            _shadow.flipX = false;
        }
        else
        {
            startX = _gameWorld.maxBounds.x + BoundsOffset;
            targetX = _gameWorld.minBounds.x - BoundsOffset;
            
            _spriteRenderer.flipX = true;
            _shadow.flipX = true;
        }

        startY = UnityEngine.Random.Range(_gameWorld.minBounds.y, _gameWorld.maxBounds.y);
        // Keeping the target Y equal to the start Y makes the path purely horizontal.
        targetY = startY;

        transform.position = new Vector3(startX, startY, 0f);

        _targetPosition = new Vector3(targetX, targetY, 0f);
    }

    private void LaunchSentinelRelative()
    {
        // Orthographic size is half the view height in world units, so doubling it and multiplying
        // by aspect gives the visible width. For example, size 540 at a 16:9 aspect gives a height
        // of 1080 and a width of 1920.
        float cameraHeight = _gameCamera.orthographicSize * 2f;
        float cameraWidth = cameraHeight * _gameCamera.aspect;

        float startX = 0;
        float startY = 0;
        float targetX = 0;
        float targetY = 0;

        int LR = UnityEngine.Random.Range(0, 2);

        if (LR == 0)
        {
            //Spawn the rocket off screen to the absolute left of the game view.
            startX = _gameCamera.transform.position.x - cameraWidth * 0.5f - _spriteRenderer.bounds.extents.x;
            // The start sits just past the camera edge plus half the sprite width, so the rocket
            // appears right off screen. The target still uses the world bounds plus BoundsOffset.
            targetX = _gameWorld.maxBounds.x + BoundsOffset;

            _spriteRenderer.flipX = false;
            _shadow.flipX = false;
        }
        else
        {
            //Spawn the rocket off screen to the absolute right of the game view.
            startX = _gameCamera.transform.position.x + cameraWidth * 0.5f + _spriteRenderer.bounds.extents.x;
            targetX = _gameWorld.minBounds.x - BoundsOffset;

            _spriteRenderer.flipX = true;
            _shadow.flipX = true;
        }

        startY = UnityEngine.Random.Range(_gameWorld.minBounds.y, _gameWorld.maxBounds.y);
        targetY = startY;

        transform.position = new Vector3(startX, startY, 0f);

        _targetPosition = new Vector3(targetX, targetY, 0f);
    }

    public void Run()
    {
        // Random.Range with int arguments returns 0 or 1 here, which casts to CarrierRelative or
        // SentinelRelative by declaration order, so Auto never picks Mixer.
        switch (_launchType == LaunchType.Auto ? (LaunchType)UnityEngine.Random.Range(0, 2) : _launchType)
        {
            case LaunchType.CarrierRelative:
                LaunchCarrierRelative();
                break;

            case LaunchType.SentinelRelative:
            // Mixer launches share the camera-relative placement.
            case LaunchType.Mixer:
                LaunchSentinelRelative();
                break;
        }


        _soundPlayer.Play("EnemyWarning");

        StartMove();
    }
#endregion

#region Unity
    private void Awake()
    {
        _gameWorld = FindObjectOfType<GameWorld>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _shadow = GetComponentInChildren<EnemyShadow>();
        _sentinelMotion = FindObjectOfType<SentinelMotion>();
        _gameCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();        
    }

#endregion

#region Private Methods
    private void StartMove()
    {
        // The duration is derived from the world width and the attack speed, and Linear easing
        // keeps the speed constant. OnComplete destroys the rocket once it reaches the stored
        // target.
        transform.DOMove(_targetPosition, HSGlobals.GameGlobals.ToDurationSpeed(_gameWorld.width, _attackSpeed)).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(this.gameObject);
        });
    }
#endregion
}
