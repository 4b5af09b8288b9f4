using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using HSGlobals;

/// <summary>
/// The main camera: follows the ship while the gameplay manager allows it, and runs the zooms,
/// shakes and fly-throughs the level asks for.
/// </summary>
[RequireComponent(typeof(Camera))]
public class GameCamera : MonoBehaviour
{
    private Camera _camera;
    private GameplayManager _gameplayManager;
    private Transform _sentinel;
    private float _baseSize;
    private float _baseY;
    private Sequence _zoomSequence;
    private Sequence _flySequence;
    private bool _flying;

    private float _shakeStart;
    private float _shakeDuration;
    private float _shakeStrength;
    private float _shakeStep;
    private float _nextShakeTime;
    private Vector3 _shakeOffset;
    private Vector3 _lastPosition;

    void Awake()
    {
        _camera = GetComponent<Camera>();
        _baseSize = _camera.orthographicSize;
        _baseY = transform.position.y;

        GameObject game = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }

        GameObject sentinel = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Sentinel);
        if (sentinel != null)
        {
            _sentinel = sentinel.transform;
        }
    }

    void LateUpdate()
    {
        Vector3 position = transform.position;
        // Take off last frame's shake, unless something else has moved the camera since.
        if (position == _lastPosition)
        {
            position -= _shakeOffset;
        }

        // A fly-through keeps the camera even where tracking is allowed (boss run starts the
        // battle before its fly-through).
        if (!_flying && _sentinel != null && _gameplayManager != null && _gameplayManager.IsSentinelCameraTrackingAllowed)
        {
            position.x = _sentinel.position.x;
        }

        _shakeOffset = NextShakeOffset();
        transform.position = position + _shakeOffset;
        _lastPosition = transform.position;
    }

    /// <summary>
    /// Brings the camera back down from the intro position (y 1000) over the given x.
    /// </summary>
    public void MoveToXPosition(float x)
    {
        transform.position = new Vector3(x, _baseY, transform.position.z);
    }

    public void Shake(float amount)
    {
        Shake(1f, amount, 15);
    }

    /// <summary>
    /// Jolts the camera up to strength units, vibrato times over the duration, dying away.
    /// </summary>
    public void Shake(float duration, float strength, int vibrato)
    {
        _shakeStart = Time.time;
        _shakeDuration = duration;
        _shakeStrength = strength;
        _shakeStep = duration / Mathf.Max(1, vibrato);
        _nextShakeTime = Time.time;
    }

    /// <summary>
    /// Zooms to percent of the normal view size (100 normal, above 100 shows more).
    /// </summary>
    public void Zoom(float delay, float percent, float duration)
    {
        StartZoom(delay, duration, percent);
    }

    public void ZoomToLocation(Vector3 at, float delay, float percent, float duration)
    {
        StartZoom(delay, duration, percent);
        _zoomSequence.Join(transform.DOMove(new Vector3(at.x, at.y, transform.position.z), duration));
    }

    /// <summary>
    /// Flies through the points in turn, moveDuration to reach each and holding holdDuration
    /// between them, then calls onComplete; tracking waits until then.
    /// </summary>
    public void MoveThroughLocationSet(List<Vector3> points, float startDelay, float holdDuration, float moveDuration, TweenCallback onComplete)
    {
        if (_flySequence != null)
        {
            _flySequence.Kill();
        }

        _flying = true;
        Debug.Log("Camera flies through x " + string.Join(", ", points.ConvertAll(p => p.x.ToString("0"))));
        _flySequence = DOTween.Sequence();
        _flySequence.AppendInterval(startDelay);
        for (int i = 0; i < points.Count; i++)
        {
            if (i > 0)
            {
                _flySequence.AppendInterval(holdDuration);
            }
            _flySequence.Append(transform.DOMove(points[i], moveDuration));
        }
        _flySequence.AppendCallback(() =>
        {
            _flying = false;
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    private void StartZoom(float delay, float duration, float percent)
    {
        if (_zoomSequence != null)
        {
            _zoomSequence.Kill();
        }

        _zoomSequence = DOTween.Sequence();
        _zoomSequence.AppendInterval(delay);
        _zoomSequence.Append(_camera.DOOrthoSize(_baseSize * percent / 100f, duration));
    }

    private Vector3 NextShakeOffset()
    {
        float elapsed = Time.time - _shakeStart;
        if (elapsed >= _shakeDuration)
        {
            return Vector3.zero;
        }

        if (Time.time < _nextShakeTime)
        {
            return _shakeOffset;
        }

        _nextShakeTime = Time.time + _shakeStep;
        float strength = _shakeStrength * (1f - elapsed / _shakeDuration);
        return new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0f);
    }
}
