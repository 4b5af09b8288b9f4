/*
 * Builds and watches a segmented worm made of a head, NumberOfBodySegments body segments and a
 * tail. Each is a separately instantiated PythargSegment given the same curve settings and a
 * staggered horizontal entry. Every frame until it is destroyed, it checks the segments in a fixed
 * order. When every body segment and the tail reach ShellDestroyed, they are all advanced and a
 * siren plays. When all reach Bone, they are advanced again and the head explodes. Each of these
 * resets the armour, and once head, body and tail objects are all gone, it marks its armour
 * destroyed and reports the kill.
 */
using HSGlobals;
using UnityEngine;

// ===========================================
// <summary>
//     Class:  Pytharg Control.
//
//     Description:  Implements the logic for a giant worm thingy.
//
//     object = PythargControl
//     -> PythargSegment
//     -> PythargFlesh
// </summary>
// ==========================================
public class PythargControl : MonoBehaviour
{
    /// <summary>
    /// Only x is used, passed to each segment's MoveIntoView.
    /// </summary>
    public Vector2 StartingPos = default(Vector2);
    public GameObject PythargHead;
    public GameObject PythargBody;
    public GameObject PythargTail;
    public float HorizontalMoveDuration = 12f;
    /// <summary>
    /// Also sets the array size and, with the tail, the hits to kill.
    /// </summary>
    public int NumberOfBodySegments = 8;

    private GameplayManager _gameplayManager;
    private TargetHandler _targetHandler;
    private SoundFxPlayer _soundFxPlayer;
    private PythargSegment _head;
    private PythargSegment[] _body;
    private PythargSegment _tail;
    private Armour _armour;
    /// <summary>
    /// Once true, Update stops checking, so the kill is reported once.
    /// </summary>
    private bool _isDestroyed;

    // ------------------------------------------
    // IsDestroyed
    // ------------------------------------------
    public bool IsDestroyed
    {
        get { return _isDestroyed; }
    }

    // ------------------------------------------
    // TotalSegments
    // ------------------------------------------
    public int TotalSegments
    {
        // Body segments plus the tail; the head is not counted, e.g. 8 body segments give 9.
        get { return NumberOfBodySegments + 1; }
    }

    // ------------------------------------------
    // Awake
    // ------------------------------------------
    private void Awake()
    {
        // Find GameplayManager.
        GameObject go = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (go != null)
        {
            _gameplayManager = go.GetComponent<GameplayManager>();
        }

        _targetHandler = FindObjectOfType<TargetHandler>();
        _soundFxPlayer = AudioUtils.GetSoundFxPlayer();
        _armour = GetComponent<Armour>();
    }

    // ------------------------------------------
    // Start
    // ------------------------------------------
    private void Start()
    {
        // Start runs before the first Update, so the array exists before CheckPythargState reads
        // it; it must be sized before CreatePytharg fills it.
        SetInitialDamageState();

        // Zero based limit.
        _body = new PythargSegment[NumberOfBodySegments];

        CreatePytharg(NumberOfBodySegments);
    }

    // ------------------------------------------
    // SetInitialDamageState
    // ------------------------------------------
    private void SetInitialDamageState()
    {
        // Hits to kill match the number of segments counted in each phase check.
        _armour.Reset();
        _armour._HitsToKill = TotalSegments;
    }

    // ------------------------------------------
    // Update
    // ------------------------------------------
    private void Update()
    {
        if (!_isDestroyed)
            CheckPythargState();
    }

    // ------------------------------------------
    // CreatePytharg
    // ------------------------------------------
    private void CreatePytharg(int noOfSegments)
    {
        // Entry offsets: the head gets 0.5, each body segment 0.12 further and the tail an extra
        // 0.02; with 8 body segments they run from 0.62 to 1.46, and the tail gets 1.60.
        float xOffset = 0.5f;
        float moveIn = 0.12f;
        float headTerminationExplosionDelay = 1f;
        float terminationExplosionStagger = 0.25f;
        // Both scale with the spawn point's distance from y = 0, e.g. y = -200 gives a curve
        // distance of 400 and a display-state distance of 180.
        float yCurveDistance = System.Math.Abs(transform.position.y) * 2f;
        float displayState = System.Math.Abs(transform.position.y) * 0.9f;
        int numCurves = 10;

        // Create head fresh.
        _head = Instantiate(PythargHead).GetComponent<PythargSegment>();
        _head.transform.position = transform.position;
        _head.YCurveDistance = yCurveDistance;
        _head.VerticalDisplayStateDistance = displayState;
        _head.NumberOfCurves = numCurves;
        _head.MoveTime = HorizontalMoveDuration;
        // The head's delay is set outright to 1 s; body and tail add to whatever their prefab
        // already holds.
        _head.TerminationExplosionDelay = headTerminationExplosionDelay;

        _head.MoveIntoView(StartingPos.x, xOffset); // Move it in.
        xOffset += moveIn;
        moveIn = 0.12f;

        // Now the body.
        for (int i = 0; i < noOfSegments; i++)
        {
            PythargSegment bodyPythargSegment = Instantiate(PythargBody).GetComponent<PythargSegment>();
            bodyPythargSegment.transform.position = transform.position;
            bodyPythargSegment.YCurveDistance = yCurveDistance;
            bodyPythargSegment.VerticalDisplayStateDistance = displayState;
            bodyPythargSegment.NumberOfCurves = numCurves;
            bodyPythargSegment.MoveTime = HorizontalMoveDuration;
            // Body i adds 0.25 × (i + 1) seconds, so later segments explode later; with 8 segments
            // the tail adds 2.25.
            bodyPythargSegment.TerminationExplosionDelay += terminationExplosionStagger;

            bodyPythargSegment.MoveIntoView(StartingPos.x, xOffset); // Move it in.

            // Filled in order, so _body[0] sits next to the head.
            _body[i] = bodyPythargSegment;
            xOffset += moveIn;
            terminationExplosionStagger += 0.25f;
        }

        xOffset += 0.02f;

        _tail = Instantiate(PythargTail).GetComponent<PythargSegment>();
        _tail.transform.position = transform.position;
        _tail.YCurveDistance = yCurveDistance;
        _tail.VerticalDisplayStateDistance = displayState;
        _tail.NumberOfCurves = numCurves;
        _tail.MoveTime = HorizontalMoveDuration;
        _tail.TerminationExplosionDelay += terminationExplosionStagger;

        _tail.MoveIntoView(StartingPos.x, xOffset); // Move it in

    }

    // ------------------------------------------
    // CheckPythargState
    // ------------------------------------------
    private void CheckPythargState()
    {
        // The checks run in order and each one that fires skips the later ones, so at most one
        // phase change happens per frame, and the destroyed count runs only when neither fires.
        bool changingDisplay = false;

        // Check if all segments need to transform/convert to skeleton.
        if (!changingDisplay)
        {
            changingDisplay = CheckAllSegmentShellsDestroyed();
        }

        // Check if all segments have lost their bones.
        if (!changingDisplay)
        {
            changingDisplay = CheckAllSegmentBodyDestroyed();
        }

        // Not changing display mode so we must be destroying.
        if (!changingDisplay)
            CheckDestroyedState();
    }

    // ------------------------------------------
    // CheckAllSegmentShellsDestroyed
    // ------------------------------------------
    private bool CheckAllSegmentShellsDestroyed()
    {
        int shellDetachedCount = 0;

        // Check body.
        for (int i = 0; i < NumberOfBodySegments; i++)
        {
            // The head is not checked; only the body segments and the tail count toward the total.
            if (_body[i].CurrentSegmentState == PythargSegment.SegmentState.ShellDestroyed)
                shellDetachedCount++;
        }

        // Check tail.
        if (_tail.CurrentSegmentState == PythargSegment.SegmentState.ShellDestroyed)
            shellDetachedCount++;

        // All segments destroyed.
        if (shellDetachedCount == TotalSegments)
        {
            for (int i = 0; i < NumberOfBodySegments; i++)
            {
                _body[i].SetNextSegmentState();
            }

            // Set display value for tail.
            _tail.SetNextSegmentState();

            SetInitialDamageState(); // Reset hits to kill for next phase of damage.

            // The siren marks the change into the next display phase.
            _soundFxPlayer.Play("SirenAlert", 0f);

            return true;
        }

        return false;
    }

    // ------------------------------------------
    // CheckAllSegmentBodyDestroyed
    // ------------------------------------------
    private bool CheckAllSegmentBodyDestroyed()
    {
        int boneDetachedCount = 0;

        // Check body.
        for (int i = 0; i < NumberOfBodySegments; i++)
        {
            // Same counting as the shell check, but for the Bone state.
            if (_body[i].CurrentSegmentState == PythargSegment.SegmentState.Bone)
                boneDetachedCount++;
        }

        // Check tail.
        if (_tail.CurrentSegmentState == PythargSegment.SegmentState.Bone)
            boneDetachedCount++;

        // All segments destroyed.
        if (boneDetachedCount == TotalSegments)
        {
            for (int i = 0; i < NumberOfBodySegments; i++)
            {
                _body[i].SetNextSegmentState();
            }

            // Set display value for tail.
            _tail.SetNextSegmentState();

            // Explicitly blow up head for dramatic effect.
            _head.ExplodeHead();

            SetInitialDamageState(); // Reset hits to kill for next phase of damage.

            return true;
        }

        return false;
    }

    // ------------------------------------------
    // CheckDestroyedState
    // ------------------------------------------
    private void CheckDestroyedState()
    {
        // Segments already destroyed (null by Unity's check). The head is included, so the total
        // it is compared against adds one for it.
        int destroyedSegmentCount = 0;

        for (int i = 0; i < NumberOfBodySegments; i++)
        {
            if (_body[i] == null)
                destroyedSegmentCount++;
        }

        // Tail
        if (_tail == null)
            destroyedSegmentCount++;

        // Head
        if (_head == null)
            destroyedSegmentCount++;

        // Head, tail and every body segment must be gone, e.g. 8 body segments need 10, one more
        // than TotalSegments.
        if (destroyedSegmentCount == TotalSegments + 1)
        {
            // The armour is marked destroyed directly rather than through damage.
            _armour.MarkAsDestroyed();
            OnDestroyed();
        }
    }

    // ------------------------------------------
    // OnDestroyed
    // ------------------------------------------
    private void OnDestroyed()
    {
        // Set first so that Update stops calling the checks from the next frame.
        _isDestroyed = true;

        // If we were explicit targeted in Boss Battle mode i.e. shot down the relevant number, spawn the Boss!
        if ((_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle) && (_targetHandler != null))
        {
            _targetHandler.TargetDestroyed();
        }

        // Publish message.
        GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.PythargControl);
    }
}
