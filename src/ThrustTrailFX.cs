using UnityEngine;
using DG.Tweening;

/// <summary>
/// One puff of the boost trail, taken from the ship's "ThrustPooler".
/// </summary>
public class ThrustTrailFX : MonoBehaviour
{
    public float FadeDuration = 0.3f;

    private SpriteRenderer _renderer;

    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Fades and shrinks the puff where the caller placed it, then deactivates it, which frees it
    /// for its pool again.
    /// </summary>
    public void Run()
    {
        transform.localScale = Vector3.one;
        Sequence sequence = DOTween.Sequence();
        if (_renderer != null)
        {
            SpriteHelper.SetAlpha(_renderer, 0.8f);
            sequence.Append(_renderer.DOFade(0f, FadeDuration));
        }
        sequence.Join(transform.DOScale(0.2f, FadeDuration));
        sequence.AppendCallback(() => gameObject.SetActive(false));
    }
}
