/*
 * Flashes the chevron sprite on each Animate call: fade in over half a second, hold one second,
 * fade out over one second; any running flash is killed first.
 */
using UnityEngine;

using DG.Tweening;

public class BoundaryChevron : MonoBehaviour
{
  SpriteRenderer _renderer;
  private Sequence _fader;

  void Awake()
  {
    _renderer = this.GetComponent<SpriteRenderer>();
  }

  void Start()
  {
    _renderer.color = ColourHelper.RGBToUnity(_renderer.color);
  }

  public void Animate()
  {
    if(_renderer == null) return;

    if(_fader!=null)
      _fader.Kill();

    _fader = DOTween.Sequence();
    _fader.Append(_renderer.DOFade(1.0f, 0.5f));
    _fader.AppendInterval(1.0f);
    _fader.Append(_renderer.DOFade(0.0f, 1.0f));
  }
}
