/*
 * Runs the cycle of enemy formations. Update drives a state machine from None through
 * FormationInProgress and FormationFinalPass to FormationExiting. When the state is None and the
 * launch time has passed, it spawns a random formation prefab at a random side edge and sends it
 * across. It may also hang a powerdroid under the formation. Each pass waits until the formation's
 * tween stops, then picks a new target on the opposite side; after the last pass the formation
 * exits and is removed three seconds later. RemoveFormation, also called by Formation when all its
 * enemies die, returns the state to None and schedules the next launch.
 */
using UnityEngine;
using DG.Tweening;
using HyperSentinel.Mixer;

public class AttackDirector : MonoBehaviour
{
    /// <summary>
    /// Added to the world's min x (left) or max x (right) to get the formation's spawn x.
    /// </summary>
    public float _LeftAttackStartPositionOffset;
    public float _RightAttackStartPositionOffset;
    public Formation[] _Formations;
    public Powerdroid _PowerdroidPrefab;

    /// <summary>
    /// Speed for the first move and the normal passes; the last pass and the exit switch to
    /// _ExitSpeed.
    /// </summary>
    public HSGlobals.GameGlobals.EnemySpeeds _FormationSpeed = HSGlobals.GameGlobals.EnemySpeeds.Hyper;
    /// <summary>
    /// Seconds from Start until the first launch, unless surge mode with the mixer disables the
    /// timer.
    /// </summary>
    public float _NextFormationDelay = 10.0f;

    /// <summary>
    /// Seconds a detached powerdroid lingers once its formation is gone, passed to
    /// Powerdroid.SetTimeout.
    /// </summary>
    public float PowerdroidTimeoutAfterFormationDestroyed = 5.0f;
    public HSGlobals.GameGlobals.EnemySpeeds _ExitSpeed = HSGlobals.GameGlobals.EnemySpeeds.Rocket;

    /// <summary>
    /// The powerdroid parented under the current formation; cleared when it is detached.
    /// </summary>
    private Powerdroid _activePowerdroid;
    private SentinelRender _sentinel;
    private GameplayManager _gameplayManager;
    private GameWorld _gameWorld;
    private Formation _currentFormation;
    /// <summary>
    /// Compared with Time.fixedTime in Update; int.MaxValue stops timed launches so only
    /// MixerLaunchFormation can start one.
    /// </summary>
    private float _nextFormationTime;
    /// <summary>
    /// Kept after a launch, so later formations created with the mixer on receive the same player
    /// stat.
    /// </summary>
    private MixerPlayerStat _mixerPlayer;
    private AttackState _attackState;
    /// <summary>
    /// One-shot override read by AttachPowerdroid and reset to None there. It stays pending while
    /// IsPowerdroidAllowed keeps refusing.
    /// </summary>
    private HSGlobals.GameGlobals.PowerdroidTypes _forceNextPowerdroid;

    /// <summary>
    /// FormationExiting has no Update work; only RemoveFormation moves the state back to None.
    /// </summary>
    private enum AttackState
    {
        None = 0,
        FormationInProgress,
        FormationFinalPass,
        FormationExiting
    }

    public enum AttackDirection
    {
        LeftToRight = 0,
        RightToLeft = 1
    }

    //====================================================

    public void SetNextPowerdroidType(HSGlobals.GameGlobals.PowerdroidTypes powerdroidType)
    {
        _forceNextPowerdroid = powerdroidType;
        UnityEngine.Debug.Log(string.Format("Next powerdroid set to: {0}", _forceNextPowerdroid));
    }

    /// <summary>
    /// removePowerdroid false detaches the powerdroid first so it survives; otherwise it is
    /// destroyed along with the formation as its child.
    /// </summary>
    public void RemoveFormation(bool removePowerdroid)
    {
        if (_currentFormation == null)
        {
            return;
        }
        if (!removePowerdroid)
        {
            DetachPowerdroid();
        }
        _attackState = AttackState.None;
        Destroy(_currentFormation.gameObject);
        _currentFormation = null;
        // Surge mode relaunches sooner, after 0.05–1 s instead of 0.2–3 s.
        if (_gameplayManager.IsSurgeMode)
        {
            _nextFormationTime = Time.fixedTime + Random.Range(0.05f, 1.0f);
        }
        else
        {
            _nextFormationTime = Time.fixedTime + Random.Range(0.2f, 3.0f);
        }

        // Must come after the random delay so surge mode with the mixer always ends with launches
        // disabled.
        if(_gameplayManager.IsSurgeMode && _gameplayManager.IsMixerOn)
        {
            _nextFormationTime = int.MaxValue;   // Formations are launched by the mixer.
        }
    }

    /// <summary>
    /// Each guard makes a repeat call a no-op, including one made after the formation or powerdroid
    /// is already gone.
    /// </summary>
    public void DetachPowerdroid()
    {
        if (_currentFormation == null)
        {
            return;
        }
        if (_activePowerdroid == null)
        {
            return;
        }
        if (_activePowerdroid.gameObject == null)
        {
            return;
        }
        // Reparenting to the game world keeps the powerdroid alive when the formation object is
        // destroyed.
        _activePowerdroid.transform.SetParent(_gameWorld.transform);
        _activePowerdroid.Stationary = true;
        _activePowerdroid.SetTimeout(PowerdroidTimeoutAfterFormationDestroyed);
        _activePowerdroid = null;
    }

    /// <summary>
    /// Enemies explode without scoring (Formation.Explode passes false), and the powerdroid goes
    /// with the formation.
    /// </summary>
    public void ExplodeFormation()
    {
        if (_currentFormation == null)
        {
            return;
        }
        _currentFormation.Explode();
        RemoveFormation(true);
    }

    //====================================================

    private Formation InstantiateFormation(int formationElement, Vector2 startPos, AttackDirection startDirection)
    {
        // An index past the prefab array yields null instead of throwing.
        if (formationElement >= _Formations.Length)
        {
            return null;
        }
        Formation formation = Instantiate(_Formations[formationElement]);
        formation.transform.parent = _gameWorld.transform;
        formation.transform.position = startPos;
        return formation;
    }

    private void GetFormationStartParameters(out Vector2 startPos, out AttackDirection startDirection)
    {
        // There are two enum values, and the int Random.Range excludes its upper bound, so randDir
        // is 0 or 1.
        System.Array directionEnum = System.Enum.GetValues(typeof(AttackDirection));
        int randDir = UnityEngine.Random.Range(0, directionEnum.Length);
        switch (randDir)
        {
            case (int)AttackDirection.LeftToRight:
                 startPos.x = _gameWorld.minBounds.x + _LeftAttackStartPositionOffset;
                 startPos.y = 0.0f;
                 startDirection = AttackDirection.LeftToRight;
                break;
            // Any value other than LeftToRight starts at the right edge.
            default:
                 startPos.x = _gameWorld.maxBounds.x + _RightAttackStartPositionOffset;
                 startPos.y = 0.0f;
                 startDirection = AttackDirection.RightToLeft;
                break;
        }
    }

    /// <summary>
    /// Only x is set; y stays 0. The far-side bound matches the travel direction: LeftToRight aims
    /// at maxBounds.x.
    /// </summary>
    private void GetFormationAttackParameters(AttackDirection attackDirection, out Vector2 attackPos)
    {
        attackPos = Vector2.zero;
        switch (attackDirection)
        {
            case AttackDirection.LeftToRight:
                // Exiting aims at 1.5 times the bound, for example maxBounds.x 100 gives 150.
                // Otherwise it aims at a random 65–85% of it, 65 to 85.
                if (_attackState == AttackState.FormationExiting)
                {
                    attackPos.x = (_gameWorld.maxBounds.x) * 1.5f;
                }
                else
                {
                    attackPos.x = Random.Range(_gameWorld.maxBounds.x * 0.65f, _gameWorld.maxBounds.x * 0.85f);
                }
                break;
            case AttackDirection.RightToLeft:
                if (_attackState == AttackState.FormationExiting)
                {
                    attackPos.x = (_gameWorld.minBounds.x) * 1.5f;
                }
                else
                {
                    attackPos.x = Random.Range(_gameWorld.minBounds.x * 0.65f, _gameWorld.minBounds.x * 0.85f);
                }
                break;
        }
        // Rounds to a whole unit, for example 72.4 becomes 72.
        attackPos.x = Mathf.RoundToInt(attackPos.x);
    }

    //====================================================

    private void Awake()
    {
        // The gameplay manager is found by tag, the world and sentinel by type; other methods use
        // these references without null checks.
        GameObject gameHandler = GameObject.FindGameObjectWithTag(HSGlobals.GameGlobals.GameObjectTags.Game);
        if (gameHandler != null)
        {
            _gameplayManager = gameHandler.GetComponent<GameplayManager>();
        }
        _gameWorld = (GameWorld)FindObjectOfType(typeof(GameWorld));
        _sentinel = (SentinelRender)FindObjectOfType(typeof(SentinelRender));
    }

    private void Start()
    {
        _nextFormationTime = Time.fixedTime + _NextFormationDelay;
        if (_gameplayManager.IsSurgeMode && _gameplayManager.IsMixerOn)
        {
            _nextFormationTime = int.MaxValue;   // Formations are launched by the mixer.
        }
    }

    /// <summary>
    /// Sets the launch time to now, so Update launches on its next frame if the state is None. If a
    /// formation is still active, its later RemoveFormation in surge-with-mixer mode resets the
    /// time to int.MaxValue, and this request is dropped.
    /// </summary>
    public void MixerLaunchFormation(MixerPlayerStat mixerPlayer)
    {
        _nextFormationTime = Time.fixedTime;
        _mixerPlayer = mixerPlayer;
    }

    /// <summary>
    /// True only when no formation is active, the one state where Update can launch.
    /// </summary>
    public bool canLaunchFormation
    {
        get { return _attackState == AttackState.None; }
    }

    private void Update()
    {
        switch (_attackState)
        {
            case AttackState.None:
                // Launches also wait while the gameplay state is DestructSequence.
                if (Time.fixedTime >= _nextFormationTime
                    && _gameplayManager.CurrentState != GameplayManager.GameplayState.DestructSequence
                    )
                {
                    CreateNewFormation();
                }
                break;
            case AttackState.FormationInProgress:
                ProcessAttackPass();
                break;
            case AttackState.FormationFinalPass:
                ProcessFinalPass();
                break;
            case AttackState.FormationExiting:
                break;
        }
    }

    //====================================================

    private void CreateNewFormation()
    {
        Vector2 startPos;
        AttackDirection startDirection;
        GetFormationStartParameters(out startPos, out startDirection);

        Vector2 attackPos;
        GetFormationAttackParameters(startDirection, out attackPos);

        // GetUpperBound(0) + 1 equals the array length, so any prefab index can be picked.
        int formationElement = UnityEngine.Random.Range(0, _Formations.GetUpperBound(0) + 1);
        _currentFormation = InstantiateFormation(formationElement, startPos, startDirection);
        // The speed must be set before MoveToLocation, which reads _AttackSpeed for the tween
        // duration.
        _currentFormation._AttackSpeed = _FormationSpeed;
        // Setting the target also counts a pass in Formation; Awake reset the count to 0, so it is
        // now 1.
        _currentFormation.targetPosition = attackPos;
        _currentFormation.MoveToLocation();

        if(_gameplayManager.IsMixerOn && _mixerPlayer != null)
        {
            // Runs before the formation's Start, which hands the player stat to each enemy's
            // Armour as it is spawned.
            _currentFormation.SetMixerPlayer(_mixerPlayer);
        }

        _attackState = AttackState.FormationInProgress;

        if (IsPowerdroidAllowed())
        {
            AttachPowerdroid();
        }
    }

    //====================================================

    private bool IsPowerdroidAllowed()
    {
        bool canAddPowerdroid = true;

        // Surge mode allows one only with the mixer off, and boss-run mode never does. Other modes
        // refuse while the sentinel carries a powerdroid or a scene object is named exactly
        // "Powerdroid".
        if (_gameplayManager.IsSurgeMode)
        {
            canAddPowerdroid = !_gameplayManager.IsMixerOn;
        }
        else if (_gameplayManager.IsBossRunMode)
        {
            canAddPowerdroid = false;
        }
        else
        {
            // No powerdroid if one is attached/docked
            if (canAddPowerdroid && _sentinel.HasPowerdroidAttachments())
            {       
                canAddPowerdroid = false;
                Debug.Log("Powerdroid attached");
            }

            // No powerdroid if one is already in the scene
            if (canAddPowerdroid == true)
            {
                GameObject powerdroidObj = GameObject.Find("Powerdroid");
                if (powerdroidObj != null)
                {
                    canAddPowerdroid = false;
                    Debug.Log("Powerdroid in scene");
                }
            }
        }

        return canAddPowerdroid;
    }

    private void AttachPowerdroid()
    {
        // A forced type skips the random roll and the ArcStreamer check.
        if (_forceNextPowerdroid != HSGlobals.GameGlobals.PowerdroidTypes.None)
        {
            Powerdroid powerdroid = Instantiate(_PowerdroidPrefab);
            powerdroid.PowerdroidType = _forceNextPowerdroid;
            powerdroid.transform.parent = _currentFormation.transform;
            // Placed 10 units below the formation's origin as a child, so it rides along with the
            // formation.
            powerdroid.transform.localPosition = new Vector3(0.0f, -10.0f, 0.0f);
            _activePowerdroid = powerdroid;
        }
        else
        {
            bool willAttachPowerdroid = false;
            if(_gameplayManager.IsSurgeMode)
            {
                willAttachPowerdroid = UnityEngine.Random.Range(0, 2) == 0;    // 50% chance of getting a powerdroid.
            }
            else if(_gameplayManager.IsBossRunMode)
            {
                willAttachPowerdroid = UnityEngine.Random.Range(0, 2) == 0;    // 50% chance of getting a powerdroid.
            }
            else
            {
                int energy = PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentEnergy;
                if (energy == 1)
                {
                    willAttachPowerdroid = true;        // Powerdroid for sure, in hope that he can carry you to level end.
                }
                else
                {
                    // Range(0, 3) yields 0, 1 or 2, so two of three rolls attach one. At energy 1
                    // one is always attached.
                    willAttachPowerdroid = UnityEngine.Random.Range(0, 3) != 0;   // 66% chance of getting a powerdroid.
                }
            }

            if (willAttachPowerdroid)
            {
                Debug.Log("Attaching Powerdroid");
                HSGlobals.GameGlobals.PowerdroidTypes type = Powerdroid.GetAvailableType();
                // If GetAvailableType returns None, nothing is attached even when the roll
                // succeeded.
                if (type != HSGlobals.GameGlobals.PowerdroidTypes.None)
                {
                    bool canAttachPowerdroid = true;
                    if (type == HSGlobals.GameGlobals.PowerdroidTypes.ArcStreamer)
                    {
                        canAttachPowerdroid = CheckArcStreamerPermission();
                    }
                    if (canAttachPowerdroid)
                    {
                        Powerdroid powerdroid = Instantiate(_PowerdroidPrefab);
                        powerdroid.PowerdroidType = type;
                        powerdroid.transform.parent = _currentFormation.transform;
                        powerdroid.transform.localPosition = new Vector3(0.0f, -10.0f, 0.0f);
                        _activePowerdroid = powerdroid;
                    }
                }
            }
        }
        _forceNextPowerdroid = HSGlobals.GameGlobals.PowerdroidTypes.None;
    }

    private bool CheckArcStreamerPermission()
    {
        // ArcStreamer is refused only during a boss battle at levels 8 and 9.
        if (_gameplayManager.CurrentState != GameplayManager.GameplayState.BossBattle)
        {
            return true;
        }
        int currentLevel = PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).CurrentLevel;
        if (currentLevel == 8 || currentLevel == 9)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Trace with _MaxAttackPasses 3: passes-to-go reads 3, 2 and 1 on successive stops, and each
    /// retarget adds a pass. The fourth stop reads 0, so the final crossing runs at exit speed.
    /// </summary>
    private void ProcessAttackPass()
    {
        if (_currentFormation == null)
        {
            return;
        }

        if (_currentFormation.IsMoving == true)
        {
            return;
        }

        if (_currentFormation.attackPassesToGo == 0)
        {
            _currentFormation._AttackSpeed = _ExitSpeed;
            _attackState = AttackState.FormationFinalPass;
        }

        // The formation zigzags: a target at positive x sends it back toward negative x, and the
        // reverse.
        AttackDirection direction = _currentFormation.targetPosition.x > 0 ? AttackDirection.RightToLeft : AttackDirection.LeftToRight;

        Vector2 attackPos;
        GetFormationAttackParameters(direction, out attackPos);
        _currentFormation.targetPosition = attackPos;

        _currentFormation.MoveToLocation();
    }

    /// <summary>
    /// Called every frame in FormationFinalPass; FormationOut switches the state to
    /// FormationExiting, so only one removal sequence is created.
    /// </summary>
    private void ProcessFinalPass()
    {
        if(_currentFormation == null)
        {
            return;
        }

        if(_currentFormation.IsMoving == true)
        {
            return;
        }
               
        FormationOut();
        
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(3);
        seq.AppendCallback(() => {
            RemoveFormation(true);
        });
        seq.Play();
    }

    private void FormationOut()
    {
        if (_currentFormation == null)
        {
            return;
        }

        // The state must change before GetFormationAttackParameters so it takes the 1.5× exit
        // branch.
        _attackState = AttackState.FormationExiting;

        Vector2 formationOutPos;
        // The mapping is the reverse of ProcessAttackPass, so the exit lies beyond the side just
        // reached. For example, a last target x of 75 with maxBounds.x 100 gives an exit x of 150.
        AttackDirection direction = _currentFormation.targetPosition.x > 0 ? AttackDirection.LeftToRight : AttackDirection.RightToLeft;
        GetFormationAttackParameters(direction, out formationOutPos);
        _currentFormation.targetPosition = formationOutPos;
        _currentFormation._AttackSpeed = _ExitSpeed;

        _currentFormation.MoveToLocation();
        // Also sends each enemy vertically off the top or bottom, while the whole group tweens
        // sideways.
        _currentFormation.FormationOut();
    }
}
