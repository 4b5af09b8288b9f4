/*
 * A door that releases a Hunter while the game is in the Targets state: after at least
 * _closedDuration seconds shut, it opens when the SentinelRender object comes within
 * _detectionRadius, spawning and launching one hunter. It closes again after _openDuration seconds
 * and terminates that hunter, or closes early once the hunter has been destroyed. The animator's
 * "Open" bool doubles as the door's state, so Open and Close keep it in step with the timers.
 */
using DG.Tweening;
using UnityEngine;

public class HunterDoor : MonoBehaviour
{
    public Hunter _hunterPrefab;

    private SpriteRenderer _spriteRenderer;
    private SentinelRender _sentinel;
    private Animator _animator;
    private GameplayManager _gameplayManager;

    private SoundFxPlayer _soundPlayer;

    public float _openDuration = 30f;
    public float _closedDuration = 5f;

    public float _detectionRadius = 50.0f;

    private float _OpenTime;
    private float _ClosedTime;
    private Hunter _hunter;

    private bool HasOpenTimeElapsed
    {
        get
        {
            // An unset open time never counts as elapsed; Open stamps it before the door reads as
            // open.
            if (_OpenTime == 0f)
            {
                return false;
            }
            if (Time.time - _OpenTime > _openDuration)
            {
                return true;
            }
            return false;
        }
    }
    private bool HasClosedTimeElapsed
    {
        get
        {
            if (_ClosedTime == 0f)
            {
                return true;
            }
            if (Time.time - _ClosedTime > _closedDuration)
            {
                return true;
            }
            return false;
        }
    }
    private bool IsInDetectionRadius
    {
        get { return SpriteHelper.DistanceToLocation(_spriteRenderer.transform, _sentinel.transform.position) < _detectionRadius;  }
    }

    public bool IsOpen
    {
        get { return _animator.GetBool("Open"); }
    }

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _sentinel = FindObjectOfType<SentinelRender>();
        _animator = GetComponent<Animator>();
        _soundPlayer = AudioUtils.GetSoundFxPlayer();

        var game = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }
    }

    private void Start()
    {
        // Stamping the closed time here makes the door wait _closedDuration seconds after it
        // starts before it can first open.
        _ClosedTime = Time.time;
    }

    private void Update()
    {
        // Outside the Targets state the door freezes, neither opening nor closing, while time
        // keeps running against its stamps, so it may act at once when the state returns.
        if (_gameplayManager.CurrentState != GameplayManager.GameplayState.Targets)
            return;

        if (IsOpen)
        {
            if (HasOpenTimeElapsed)
            {
                Close();

                TerminateHunter();
            }
            else
            {
                // An edge case where our hunter is destroyed and never returns to ClosedTimeElapsed
                if (_hunter == null)
                {
                    // Closing here restarts the closed timer, so a new hunter can appear
                    // _closedDuration seconds after the previous one is gone.
                    Close();
                }
            }
        }
        else if(HasClosedTimeElapsed)
        {
            if (IsInDetectionRadius)
            {
                Open();
            }
        }
    }

    public void Open()
    {
        _OpenTime = Time.time;

        _animator.SetBool("Open", true);

        _soundPlayer.Play("HunterLaunch");

        SpawnHunter();
    }

    public void Close()
    {
        _ClosedTime = Time.time;

        _animator.SetBool("Open", false);

        _soundPlayer.Play("Disabled");
    }

    private void SpawnHunter()
    {
        GameObject hunterObject = Instantiate(_hunterPrefab.gameObject);
        // The hunter appears two units left of the door; only the latest spawn is tracked in
        // _hunter.
        hunterObject.transform.position = new Vector3(transform.position.x - 2f, transform.position.y, transform.position.z);

        _hunter = hunterObject.GetComponent<Hunter>();
        _hunter.Launch();
    }

    private void TerminateHunter()
    {
        if (_hunter == null)
            return;

        _hunter.Explode(Hunter.HunterExplosionType.Termination);
        _hunter = null;
    }
}
