/*
 * Fades the boundary sprite to full opacity over three seconds, starting five seconds after Start,
 * but only when a GameWorld exists and world wrapping is off.
 */
using UnityEngine;

using DG.Tweening;

using HyperSentinel;

public class Boundary : MonoBehaviour
{
  private GameWorld _gameWorld;
  private SpriteRenderer _renderer;

  void Awake()
  {
    _gameWorld = GameObject.FindObjectOfType(typeof(GameWorld)) as GameWorld;
    _renderer = this.GetComponent<SpriteRenderer>();
  }

  void Start()
  {
    _renderer.color = ColourHelper.RGBToUnity(_renderer.color);

    if (_gameWorld != null && !_gameWorld.UseWorldWrap)
    {
      DOVirtual.DelayedCall(5f, () => { _renderer.DOFade(1.0f, 3.0f); }, false);
    }
  }
}
