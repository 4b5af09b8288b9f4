/*
 * Grows a tinted sprite from its From scale to its To scale with DOTween, one tween per axis with
 * its own duration, optionally playing its own AudioSource; AnimateBack tweens back to the From
 * scale. SetScale multiplies the targets, so it only takes effect if called before Animate, and
 * repeated calls compound (2 then 2 gives 4×).
 */
using DG.Tweening;
using UnityEngine;

public class ExplosionBeamAnimator : ExplosionEffect
{
    public Color BeamColour = ColourHelper.WhiteColour;
    public float ScaleXFrom;
    public float ScaleXTo = 1;
    public float ScaleYFrom;
    public float ScaleYTo = 1;
    public float ScaleXDuration = 0.25f;
    public float ScaleYDuration = 0.25f;
    public bool PlayDefaultSound = true;

    private SpriteRenderer _renderer;
    private AudioSource _audioSource;

    /// <summary>
    /// Caching in Awake, which runs during Instantiate, lets a spawner call Animate or Colourize
    /// straight away, before Start.
    /// </summary>
    private void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _audioSource = GetComponent<AudioSource>();
    }
    // Use this for initialization
    void Start()
    {
        Colourize(BeamColour);
        // Start resets to the starting scale, so with the defaults the beam begins with zero width
        // and height.
        transform.localScale = new Vector3(ScaleXFrom, ScaleYFrom);
    }

    public override void Animate()
    {
        if(PlayDefaultSound) _audioSource.Play();
        // Colour is applied again so a BeamColour changed after Start still shows.
        Colourize(BeamColour);
        transform.DOScaleX(ScaleXTo, ScaleXDuration);
        transform.DOScaleY(ScaleYTo, ScaleYDuration);
    }

    // The blast grows to scale times its full size.
    public override void SetScale(float scale)
    {
        ScaleXTo *= scale;
        ScaleYTo *= scale;
    }

    public void AnimateBack()
    {
        transform.DOScaleX(ScaleXFrom, ScaleXDuration);
        transform.DOScaleY(ScaleYFrom, ScaleYDuration);
    }

    public override void Colourize(Color newColour)
    {
        _renderer.color = newColour;
    }
}
