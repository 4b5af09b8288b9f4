using DG.Tweening;
using UnityEngine;

/// <summary>
/// A sentry's plasma beam: activating traces it out along its local x to full length, then its
/// width flickers until it is deactivated. Its box collider follows its size.
/// </summary>
public class PlasmaBeamTrace : MonoBehaviour
{
    public float Length = 200f;
    public float Width = 8f;
    public float TraceTime = 0.2f;

    private SpriteRenderer _renderer;
    private BoxCollider2D _collider;
    private Tweener _tween;

    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _collider = GetComponent<BoxCollider2D>();
    }

    public void Activate()
    {
        SetSize(new Vector2(1f, Width));
        _tween = DOTween.To(() => _renderer.size, SetSize, new Vector2(Length, Width), TraceTime).OnComplete(() =>
        {
            _tween = DOTween.To(() => _renderer.size, SetSize, new Vector2(Length, Width * 0.5f), 0.05f).SetLoops(-1, LoopType.Yoyo);
        });
    }

    public void Deactivate()
    {
        if (_tween != null)
        {
            _tween.Kill();
        }
        SetSize(new Vector2(0f, Width));
    }

    private void SetSize(Vector2 size)
    {
        _renderer.size = size;
        if (_collider != null)
        {
            _collider.size = size;
            _collider.offset = new Vector2(size.x * 0.5f, 0f);
        }
    }
}
