using UnityEngine;
using DG.Tweening;

/// <summary>
/// The ship's look: its facing, its colour effects and the powerdroids docked on it (Powerdroid
/// objects parented to the ship).
/// </summary>
public class SentinelRender : MonoBehaviour
{
    private SpriteRenderer _renderer;
    private SentinelMotion _motion;

    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _motion = GetComponent<SentinelMotion>();
    }

    // Pitch runs from 0 (facing right) to 180 (facing left); the sprite turns half way.
    void LateUpdate()
    {
        if (_motion != null)
        {
            _renderer.flipX = _motion.pitch > 90f;
        }
    }

    public bool HasPowerdroidAttachments()
    {
        return GetComponentsInChildren<Powerdroid>().Length > 0;
    }

    public void RemovePowerdroidAttachments()
    {
        foreach (Powerdroid powerdroid in GetComponentsInChildren<Powerdroid>())
        {
            Destroy(powerdroid.gameObject);
        }
    }

    /// <summary>
    /// Stops colour and fade effects and shows the ship plainly.
    /// </summary>
    public void ClearSpriteAnimations()
    {
        _renderer.DOKill();
        _renderer.color = Color.white;
        _renderer.enabled = true;
    }

    /// <summary>
    /// The ship glows hot as the warp builds up.
    /// </summary>
    public void AnimateWarpOutHot(float duration)
    {
        _renderer.DOColor(ColourHelper.OrangeColour, duration);
    }
}
