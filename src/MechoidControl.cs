/*
 * Runs a boss in three phases. While its child blaster turrets live, it tweens down to the centre
 * line and then sweeps sideways on an endless loop. Once every blaster is gone, it stops, rises,
 * drops its body and spawns an Alienoid master ship in its place. When that ship reports both
 * destroyed and terminated, it deals one point of damage to its own armour. Update polls the phase
 * every frame, and SetNewPhaseState and SetNewMoveState are the only places where the phase and
 * the movement change.
 */
using System.Collections;
using DG.Tweening;
using HSGlobals;
using UnityEngine;

// ==========================================
// <summary>
//     Class:  MechoidControl.
//
//     Description:  Implements the logic for moving the various Mechoid Blaster turrets transforming them into
//     Alienoids Ships
//
//     object = MechoidControl-&lt;MechoidControl&gt;
//     -> MechoidBlaster-&lt;BlasterControl,ExplosiveEffect&gt;
//     -> Alienoid Master-&lt;MechoidControl&gt;
// </summary>
// ==========================================

public class MechoidControl : MonoBehaviour
{
    /// <summary>
    /// Prefab copied for the death explosion; CreateExplosion scales the copy by 2 and destroys it
    /// after half a second.
    /// </summary>
    public ExplosionEffect _destroyedExplosionEffect;         // The explosion effect prefab
    /// <summary>
    /// Instantiated once by TransformToAlienoid after the body has been destroyed; the prefab must
    /// carry an AlienoidMaster component.
    /// </summary>
    public GameObject AlienoidMasterPrefab;                  // Our Alienoid boss ship - Spawn at some point.

    private GameplayManager _gameplayManager;
    private TargetHandler _targetHandler;
    private Armour _armour;
    /// <summary>
    /// Holds only the side-to-side loop, so MoveStop kills that loop; the centre-line and rise
    /// tweens are not stored here.
    /// </summary>
    private Sequence _moveSequence;
    /// <summary>
    /// Cached once in Awake; a blaster destroyed later stays in the array and compares equal to
    /// null under Unity's object check, which is how AllBlastersDestroyed counts losses.
    /// </summary>
    private BlasterControl[] _blasters;
    private AlienoidMaster _alienoidMaster;
    private GameObject _body;
    private GameObject _shield;
    private SoundFxPlayer _soundPlayer;
    private CurtainRender _curtainRender;
    /// <summary>
    /// Starts at Blasters because it is the enum's first value, so the blaster check runs even
    /// before MoveIntoView is called.
    /// </summary>
    private PhaseState _currentPhase;

    // ------------------------------------------
    private enum MoveState
    {
        Stationary,
        MoveIntoView,
        BackAndForward,
        MoveOutOfView,
    }

    // ------------------------------------------
    private enum PhaseState
    {
        Blasters,
        Alienoid,
        Destroyed,
    }

    // ------------------------------------------
    // Awake
    // ------------------------------------------
    private void Awake()
    {
        _soundPlayer = AudioUtils.GetSoundFxPlayer();

        // The curtain and the game manager are looked up by tag and left null if no object carries
        // that tag.
        var curtainFind = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Curtains);
        if (curtainFind != null)
        {
            _curtainRender = curtainFind.GetComponentInChildren<CurtainRender>();
        }

        // Find GameplayManager.
        GameObject go = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (go != null)
        {
            _gameplayManager = go.GetComponent<GameplayManager>();
        }

        _targetHandler = FindObjectOfType<TargetHandler>();
        _armour = GetComponent<Armour>();
        _blasters = GetComponentsInChildren<BlasterControl>();

        // Body is a direct child and Shield is a child of Body; either stays null if missing.
        Transform bodyTransform = transform.Find("Body");
        if (bodyTransform != null)
        {
            _body = bodyTransform.gameObject;
            Transform shieldTransform = bodyTransform.Find("Shield");
            if (shieldTransform != null)
                _shield = shieldTransform.gameObject;
        }
    }

    // ------------------------------------------
    // Update
    // ------------------------------------------
    private void Update()
    {
        // Polling each frame is what moves the boss between phases; no other code here advances
        // _currentPhase.
        CheckDestroyedState();
    }

    // ------------------------------------------
    // MoveIntoView
    // ------------------------------------------
    public void MoveIntoView()
    {
        // Public entry point: brings the boss down to y = 0 over 4 seconds, after which the
        // back-and-forth loop starts.
        SetNewPhaseState(PhaseState.Blasters);
        SetNewMoveState(MoveState.MoveIntoView);
    }

    // ------------------------------------------
    // SetNewPhaseState
    // ------------------------------------------
    private void SetNewPhaseState(PhaseState newState)
    {
        switch (newState)
        {
            case PhaseState.Blasters:
                break;
            case PhaseState.Alienoid:
                break;
            case PhaseState.Destroyed:
                break;
            default:
                break;
        }

        // The switch above takes no action for any value; only this assignment changes the phase.
        _currentPhase = newState;
    }

    // ------------------------------------------
    // SetNewMoveState
    // ------------------------------------------
    private void SetNewMoveState(MoveState newState)
    {
        switch (newState)
        {
            case MoveState.Stationary:
                MoveStop();
                break;

            case MoveState.MoveIntoView:
                MoveToCentreLine();
                break;

            case MoveState.BackAndForward:
                MovePatternBackForward();
                break;

            case MoveState.MoveOutOfView:
                MoveStop();
                // The coroutine begins 0.35 seconds after the loop is killed.
                StartCoroutine(TransformToAlienoid(0.35f));
                break;
            default:
                break;
        }
    }

    // ------------------------------------------
    // MoveStop
    // ------------------------------------------
    private void MoveStop()
    {
        // There is nothing to stop before the first back-and-forth loop has been built.
        if (_moveSequence == null)
            return;

        _moveSequence.Kill();
    }

    // ------------------------------------------
    // MoveToCentreLine
    // ------------------------------------------
    private void MoveToCentreLine()
    {
        // Moves world-space Y only and keeps X; the completion callback is what hands over to the
        // sweep pattern.
        transform.DOMoveY(0f, 4f).OnComplete(() => SetNewMoveState(MoveState.BackAndForward));
    }

    // ------------------------------------------
    // MovePatternBackForward
    // ------------------------------------------
    private void MovePatternBackForward()
    {
        _moveSequence = DOTween.Sequence();
        // The delay is drawn once when the sequence is built, so every loop repeats the same
        // pause, e.g. 0.6 s then 14 s of movement for a 14.6 s cycle.
        _moveSequence.AppendInterval(Random.Range(0.25f, 1f)); // Random delay
        // Right 250 over 4 s, back 250 over 3 s, left 250 over 4 s, back over 3 s: the offsets sum
        // to zero, so each loop ends where it began; blendable moves add to other tweens on the
        // same transform instead of overriding them.
        _moveSequence.Append(transform.DOBlendableLocalMoveBy(new Vector3(250f, 0f), 4f));
        _moveSequence.Append(transform.DOBlendableLocalMoveBy(new Vector3(-250f, 0f), 3f));
        _moveSequence.Append(transform.DOBlendableLocalMoveBy(new Vector3(-250f, 0f), 4f));
        _moveSequence.Append(transform.DOBlendableLocalMoveBy(new Vector3(250f, 0f), 3f));
        // -1 repeats the sequence until MoveStop kills it.
        _moveSequence.SetLoops(-1);
    }

    // ------------------------------------------
    // TransformToAlienoid
    // ------------------------------------------
    private IEnumerator TransformToAlienoid(float afterDelay)
    {
        // Timing from the trigger: scream and green curtain at 0.35 s, rise to y = 250 from 0.85
        // s, body destroyed and master spawned at 1.85 s.
        yield return new WaitForSeconds(afterDelay);
        _soundPlayer.Play("AlienoidScream", 0f);
        _curtainRender.AnimateGreen(10);
        yield return new WaitForSeconds(0.5f);
        transform.DOMoveY(250f, 1f);
        yield return new WaitForSeconds(1f);
        // Only the Body child goes; this object stays alive so Update can keep watching the master
        // ship.
        Destroy(_body.gameObject);
        GameObject alienoidMasterObject = Instantiate(AlienoidMasterPrefab);
        if (alienoidMasterObject != null)
        {
            _alienoidMaster = alienoidMasterObject.GetComponent<AlienoidMaster>();
            // Spawns at this object's position, raised to y = 250 by now, then drops to y = 0 over
            // 1 s before its own movement starts.
            _alienoidMaster.transform.position = transform.position;
            _alienoidMaster.transform.DOMoveY(0f, 1f).OnComplete(() => _alienoidMaster.StartMove(1f));
        }
    }

    // ------------------------------------------
    // CheckDestroyedState
    // ------------------------------------------
    private void CheckDestroyedState()
    {
        switch (_currentPhase)
        {
            case PhaseState.Blasters:
                // The phase changes before the move state, so this branch fires once and later
                // frames fall into the Alienoid case.
                if (AllBlastersDestroyed())
                {
                    SetNewPhaseState(PhaseState.Alienoid);
                    SetNewMoveState(MoveState.MoveOutOfView);
                }
                break;

            case PhaseState.Alienoid:
                // Null until the coroutine has spawned the master, so this branch waits through
                // the transformation delay.
                if (_alienoidMaster != null)
                {
                    if (_alienoidMaster.IsDestroyed && _alienoidMaster.HasTerminated)
                    {
                        // Needs both flags together; Destroyed has no case in this switch, so the
                        // checks end here.
                        _armour.TakeDamage(1);
                        SetNewPhaseState(PhaseState.Destroyed);
                        SetNewMoveState(MoveState.Stationary);
                    }
                }
                break;
        }
    }

    // ------------------------------------------
    // AllBlastersDestroyed
    // ------------------------------------------
    private bool AllBlastersDestroyed()
    {
        int destroyedCount = 0;
        foreach (BlasterControl blaster in _blasters)
        {
            // Destroyed blasters read as null, e.g. 2 of 3 gone gives 2 != 3 and false; an empty
            // array gives 0 == 0 and true straight away.
            if (blaster == null)
                destroyedCount++;
        }

        return destroyedCount == _blasters.GetLength(0);
    }

    private void RemoveShield()
    {
        // Does nothing if no Shield child was found in Awake.
        if (_shield == null)
            return;

        _shield.SetActive(false);
    }

    // ------------------------------------------
    // OnDestroyed
    // ------------------------------------------
    private void OnDestroyed()
    {
        // If we were explicit targeted in Boss Battle mode i.e. killed a couple and now the target has died, spawn the Boss!
        if ((_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle) && (_targetHandler != null))
        {
            _targetHandler.TargetDestroyed();
        }


        // Unity destroys the object at the end of the frame, so transform.position is still
        // readable for the event below.
        AnimateDestroyed();


        // Publish message.
        GameGlobals.gameEvent.SendEnemyDestroyedEvent(transform.position, EntityType.MechoidControl);
    }

    // ------------------------------------------
    // AnimateDestroyed
    // ------------------------------------------
    private void AnimateDestroyed()
    {
        MoveStop();

        CreateExplosion();
        Destroy(gameObject);
    }

    // ------------------------------------------
    // CreateExplosion
    // ------------------------------------------
    private void CreateExplosion()
    {
        // The Explosion! Instantiate.
        ExplosionEffect explosionObject = Instantiate(_destroyedExplosionEffect);
        // The explosion is a separate object, so it outlives this one being destroyed right after.
        explosionObject.transform.position = transform.position;
        explosionObject.SetScale(2f);
        explosionObject.Animate();

        // Destroy explosion after time.
        DOVirtual.DelayedCall(0.5f, () => Destroy(explosionObject.gameObject), true);
    }
}
