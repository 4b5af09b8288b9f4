using UnityEngine;
using DG.Tweening;

/// <summary>
/// The full-screen overlay under the Curtains object: fades to and from a colour, and flashes.
/// It is clear while nothing runs.
/// </summary>
public class CurtainRender : MonoBehaviour
{
    private const float FlashAlpha = 0.5f;
    private const float FlashDuration = 0.05f;

    private SpriteRenderer _renderer;
    private Sequence _sequence;

    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _renderer.color = Color.clear;
    }

    public void HideFabric()
    {
        Stop();
        _renderer.color = Color.clear;
    }

    /// <summary>
    /// Covers the screen: fades to the colour, up to the given alpha.
    /// </summary>
    public void FadeOut(float duration, float alpha, Color colour)
    {
        Stop();
        colour.a = _renderer.color.a;
        _renderer.color = colour;
        _sequence = DOTween.Sequence();
        _sequence.Append(_renderer.DOFade(alpha, duration));
    }

    /// <summary>
    /// Uncovers the screen again.
    /// </summary>
    public void FadeIn(float duration)
    {
        Stop();
        _sequence = DOTween.Sequence();
        _sequence.Append(_renderer.DOFade(0f, duration));
    }

    public void AnimateRandomColour(int count)
    {
        Flash(count, () => new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f)));
    }

    public void AnimateBlue(int count)
    {
        Flash(count, () => Color.blue);
    }

    public void AnimateGreen(int count)
    {
        Flash(count, () => Color.green);
    }

    // Each flash shows the colour at FlashAlpha and fades it out.
    private void Flash(int count, System.Func<Color> colour)
    {
        Stop();
        _sequence = DOTween.Sequence();
        for (int i = 0; i < count; i++)
        {
            _sequence.AppendCallback(() =>
            {
                Color c = colour();
                c.a = FlashAlpha;
                _renderer.color = c;
            });
            _sequence.Append(_renderer.DOFade(0f, FlashDuration));
        }
    }

    private void Stop()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
        }
    }
}
