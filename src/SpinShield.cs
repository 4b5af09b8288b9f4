/*
 * Makes a solid obstacle whose green channel pulses in a loop and whose hit particles take on the
 * shield's current tint. Awake fetches the audio and colour components, and Start runs the base
 * setup before starting the colour loop.
 */
using DG.Tweening;
using UnityEngine;

public class SpinShield : SolidObject
{
    private _2dxFX_ColorRGB _shieldColour;
    public float ColourCycleDuration = 0.5f;

    void Awake()
    {
        _collisionSfx = GetComponent<AudioSource>();
        _shieldColour = GetComponent<_2dxFX_ColorRGB>();
    }

    public override void Start()
    {
        base.Start();
        AnimateColour();
    }

    /// <summary>
    /// When the colour component exists, its RGB values replace the passed particleColour, so the
    /// sparks match the shield at its current pulse.
    /// </summary>
    public override void AnimateHitParticles(Vector3 hitPosition, Color particleColour)
    {
        if (_HitParticles == null)
        {
            return;
        }

        var particleFx = Instantiate(_HitParticles);
        if (particleFx == null)
        {
            return;
        }

        particleFx.transform.position = hitPosition;

        if (_shieldColour != null)
        {
            particleFx.Colourize(new Color(_shieldColour._ColorR, _shieldColour._ColorG, _shieldColour._ColorB));
        }
        else
        {
            particleFx.Colourize(particleColour);
        }

        particleFx.Animate();
    }

    public override void PlayCollisionSfx()
    {
        if (_collisionSfx != null)
        {
            _collisionSfx.Play();
        }
    }

    /// <summary>
    /// Loops green between 0.7 and 1 until the shield is destroyed; requires the colour component.
    /// </summary>
    private void AnimateColour()
    {
        var sequence = DOTween.Sequence();
        // Each half takes ColourCycleDuration, so one full pulse lasts 1 s with the default of
        // 0.5.
        sequence.Append(DOTween.To(() => _shieldColour._ColorG, c => _shieldColour._ColorG = c, 0.7f, ColourCycleDuration));
        sequence.Append(DOTween.To(() => _shieldColour._ColorG, c => _shieldColour._ColorG = c, 1f, ColourCycleDuration));
        sequence.SetLoops(-1).SetEase(Ease.Linear).SetLink(gameObject);
    }
}
