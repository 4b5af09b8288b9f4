using UnityEngine;
using DG.Tweening;

/// <summary>
/// The ship's warp in at the level start and warp out after the boss. The ship stays hidden
/// until it warps in.
/// </summary>
public class SentinelWarp : MonoBehaviour
{
    private const float WarpInDuration = 0.5f;

    private SpriteRenderer _renderer;
    private Sequence _warpSequence;

    public bool IsWarping
    {
        get { return _warpSequence != null && _warpSequence.IsActive(); }
    }

    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        _renderer.enabled = false;
    }

    /// <summary>
    /// The ship appears as a long thin streak that gathers into its normal shape.
    /// </summary>
    public void AnimateWarpIn()
    {
        Debug.Log("Sentinel warps in");
        _renderer.enabled = true;
        SpriteHelper.SetAlpha(_renderer, 0f);
        transform.localScale = new Vector3(4f, 0.25f, 1f);
        AudioUtils.GetSoundFxPlayer().Play("EngineWarp");

        _warpSequence = DOTween.Sequence();
        _warpSequence.Append(_renderer.DOFade(1f, WarpInDuration));
        _warpSequence.Join(transform.DOScale(1f, WarpInDuration));
    }

    /// <summary>
    /// The ship stretches over the distance it jumps and fades out; the caller moves it. It stays
    /// hidden afterwards.
    /// </summary>
    public void AnimateWarpOut(float distance, float duration)
    {
        // The streak is as long as the jump, up to twelve ship lengths.
        float width = Mathf.Max(1f, _renderer.bounds.size.x / Mathf.Abs(transform.localScale.x));
        float stretch = Mathf.Clamp(distance / width, 1f, 12f);
        Debug.Log("Sentinel warps out");

        _warpSequence = DOTween.Sequence();
        _warpSequence.Append(transform.DOScaleX(stretch, duration));
        _warpSequence.Join(transform.DOScaleY(0.25f, duration));
        _warpSequence.Join(_renderer.DOFade(0f, duration));
        _warpSequence.AppendCallback(() =>
        {
            _renderer.enabled = false;
            transform.localScale = Vector3.one;
        });
    }
}
