using UnityEngine;

using DG.Tweening;

using HyperSentinel;

/// <summary>
/// StarfieldSimulator controls the parallaxStars layer
/// </summary>
public class StarfieldSimulator : MonoBehaviour
{
  ParallaxStars m_Parallax;

  void Awake()
  {
    m_Parallax = this.gameObject.GetComponent<ParallaxStars>();
  }

  /// <summary>
  /// Only directional starfields drift; the wind picks a new direction now and every 7 seconds,
  /// looping until the starfield is destroyed.
  /// </summary>
  void Start()
  {
    if(m_Parallax != null && m_Parallax.Style == ParallaxStars.LayerStyle.Directional)
    {
      Sequence wind = DOTween.Sequence();
      wind.AppendCallback(() => { ChangeParallax(); });
      wind.AppendInterval(7.0f);
      wind.SetLoops(-1);
      wind.SetLink(gameObject);
    }
  }

  private void ChangeParallax()
  {
    if(m_Parallax == null) return;

    float x = 0.0f;
    float y = 0.0f;

    // Each axis magnitude is between 0.1 and 1, so a moving axis never slows to a near stop.
    var XMinus          = Random.Range(-1f, -0.1f);
    var XPositive       = Random.Range(0.1f,  1f);
    x = (Random.Range(0, 2) == 0) ?  XMinus : XPositive;

    var YMinus          = Random.Range(-1f, -0.1f);
    var YPositive       = Random.Range(0.1f,  1f);
    y = (Random.Range(0, 2) == 0) ? YMinus : YPositive;

    // Cases 1 and 2 make the drift purely horizontal or purely vertical; 0 and 3 keep it diagonal.
    var WindDirection   = Random.Range(0, 4);
    switch(WindDirection)
    {
      case 1: y = 0f; break;
      case 2: x= 0f;  break;
    }

    m_Parallax.UpdateDirection(x, y);
  }
}
