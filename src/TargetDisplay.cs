using UnityEngine;
using HSGlobals;

/// <summary>
/// A ground target on the Destroyer. TargetHandler counts these at the level start; each one
/// counts itself down there when its Armour is destroyed.
/// </summary>
public class TargetDisplay : MonoBehaviour
{
    private Armour _armour;
    private TargetHandler _targetHandler;
    private GameplayManager _gameplayManager;
    private bool _counted;

    void Awake()
    {
        _armour = GetComponentInChildren<Armour>();
        _targetHandler = FindObjectOfType<TargetHandler>();

        GameObject game = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }
    }

    // Armour on this object sends OnDestroyed here.
    void OnDestroyed()
    {
        CountDestroyed();
    }

    // Armour on a child (e.g. the target's cannon) sends it there instead, so the kill is also read
    // from the armour.
    void Update()
    {
        if (_armour != null && _armour.destroyed)
        {
            CountDestroyed();
        }
    }

    private void CountDestroyed()
    {
        if (_counted)
        {
            return;
        }
        _counted = true;

        // Only the arcade target phase counts: survival clears the targets, and boss parts count
        // themselves in the battle.
        if (_targetHandler != null && _gameplayManager != null && !_gameplayManager.IsSurgeMode
            && _gameplayManager.CurrentState == GameplayManager.GameplayState.Targets)
        {
            _targetHandler.TargetDestroyed();
            Debug.Log("Ground target destroyed, " + _targetHandler.TargetsRemaining + " left");
        }
    }
}
