/*
 * Moves a viper back and forth across the game world on a zig-zag path and holds the facing that
 * its body and shell read each frame. StartMove builds a path, then chains itself with the
 * direction reversed, until StopMove kills the current sequence. Losing the shell deals one armour
 * hit and reveals the body; losing the body deals another hit, destroys the viper and, in a boss
 * battle, notifies the TargetHandler.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using HSGlobals;
using UnityEngine;

public class ViperControl : MonoBehaviour
{
    /// <summary>
    /// Horizontal step per loop, set in Start as world width over _loops; StartMove called before
    /// Start gets 0 and moves only vertically.
    /// </summary>
    private float _xCurveDistance;
    private GameWorld _gameWorld;
    private Armour _armour;
    private GameObject _viperBody;
    private GameObject _viperShadow;
    private GameplayManager _gameplayManager;
    private TargetHandler _targetHandler;

    public HSGlobals.GameGlobals.HorizontalDirection CurrentDirection
    {
        get { return _currentDirection; }
    }
    private GameGlobals.HorizontalDirection _currentDirection = GameGlobals.HorizontalDirection.Left;

    public float _moveTime = 10;
    public float _yCurveDistance = 10;
    public int _loops = 10;

    private Sequence _moveSequence;

    void Awake()
    {
        _gameWorld = FindObjectOfType<GameWorld>();

        var gameObj = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (gameObj != null) _gameplayManager = gameObj.GetComponent<GameplayManager>();

        var viperBody = transform.Find("Body");
        if (viperBody != null) _viperBody = viperBody.gameObject;

        var viperShadow = transform.Find("BodyShadow");
        if (viperShadow != null) _viperShadow = viperShadow.gameObject;

        _armour = GetComponent<Armour>();

        _targetHandler = FindObjectOfType<TargetHandler>();
    }

    void Start()
    {
        _xCurveDistance = (_gameWorld.width * 1f) / (_loops);
    }

    public void StartMove()
    {
        var waypoints = new List<Vector3>();
        var x = transform.position.x;
        var y = transform.position.y;
        var z = transform.position.z;

        var xd = _xCurveDistance;
        var yd = _yCurveDistance;
        
        waypoints.Add(new Vector3(x, y, z));

        // Loops
        for (var i = 0; i < _loops; i++)
        {
            // With start (0,0), Left, xd 100, yd 10 the points are (0,0), (0,0), (-100,-10),
            // (-200,0), (-300,-10)…, so y alternates between start and start−10; the last step's x
            // and y are never added, so ten loops span nine steps.
            yd *= -1;
            waypoints.Add(new Vector3(x, y, z));
            y += yd;
            if (_currentDirection == GameGlobals.HorizontalDirection.Left)
            {
                x -= xd;
            }
            else
            {
                x += xd;
            }
        }

        _moveSequence = DOTween.Sequence();
        _moveSequence.Append(transform.DOLocalPath(waypoints.ToArray(), _moveTime, PathType.CatmullRom, PathMode.Sidescroller2D, 10).SetEase(Ease.Linear));
        _moveSequence.AppendCallback(() =>
        {
            // Each finished pass flips direction and restarts from where it ended, so the viper
            // patrols indefinitely; _moveSequence holds the newest pass for StopMove.
            SetDirection(_currentDirection == GameGlobals.HorizontalDirection.Left ? GameGlobals.HorizontalDirection.Right : GameGlobals.HorizontalDirection.Left);
            StartMove();
        });

    }
    
    public void StopMove()
    {
        _moveSequence.Kill();
    }

    void SetDirection(GameGlobals.HorizontalDirection newDirection)
    {
        _currentDirection = newDirection;
    }
        
    public void ViperShellDestroyed()
    {
        _armour.TakeDamage(1);
        if (_viperBody != null) _viperBody.SetActive(true);
        if (_viperShadow != null) _viperShadow.SetActive(true);
    }

    public void ViperBodyDestroyed()
    {
        _armour.TakeDamage(1);
        Destroy(gameObject);

        ViperDestroyed();
    }

    void ViperDestroyed()
    {
        if (_gameplayManager.CurrentState == GameplayManager.GameplayState.BossBattle)
        {
            if (_targetHandler != null)
            {
                _targetHandler.TargetDestroyed();
            }
        }
    }
}
