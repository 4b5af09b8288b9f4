/*
 * Grows a tinted circle sprite from its From scale to its To scale with DOTween, one tween per
 * axis, after playing the shared "Explosion8" sound. With the defaults X grows from 0 while Y
 * stays at 1, and ScaleXTo starts at 0, so a spawner sets the targets, as
 * ViperBody.CreateExplosion does.
 */
using DG.Tweening;
using UnityEngine;

public class ExplosionCircleBlastAnimator : ExplosionEffect
{
    public Color CircleColour = ColourHelper.WhiteColour; 
    public float ScaleXFrom;
    public float ScaleXTo;
    public float ScaleYFrom = 1;
    public float ScaleYTo = 1;
    public float ScaleXDuration = 0.25f;
    public float ScaleYDuration = 0.25f;

    private SpriteRenderer _renderer;
    private SoundFxPlayer _soundPlayer;

    private void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        // Fetched in Awake so Animate works when called right after Instantiate.
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
    }
    // Use this for initialization
    void Start()
    {
        Colourize(CircleColour);
        // Start snaps the circle back to its From scale.
        transform.localScale = new Vector3(ScaleXFrom, ScaleYFrom);
    }

    public override void Animate()
    {
        _soundPlayer.Play("Explosion8");
        transform.DOScaleX(ScaleXTo, ScaleXDuration);
        transform.DOScaleY(ScaleYTo, ScaleYDuration);
    }

    // The blast grows to scale times its full size.
    public override void SetScale(float scale)
    {
        // Scales only the targets, so a ScaleXTo of 0 stays 0 whatever the factor.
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
