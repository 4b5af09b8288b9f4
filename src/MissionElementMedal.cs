/*
 * Colours one medal star from the local player's saved medal state and plays an award pulse. Level
 * and medal both stay 1 until their setters are used, and colour changes leave the sprite's alpha
 * alone.
 */
using UnityEngine;
using DG.Tweening;
using HSGlobals;

// A medal star: full colour when earned, grey when not.
public class MissionElementMedal : MonoBehaviour
{
    private int _medalIndex = 1;
    private int _levelNumber = 1;
    private Sequence _awardTween;

    public int MedalIndex { set { _medalIndex = value; } }
    public int LevelNumber { set { _levelNumber = value; } }

    public void SetMedalState()
    {
        bool achieved = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).IsMedalAchieved(_levelNumber, _medalIndex);
        SetColour(achieved ? ColourHelper.WhiteColour : ColourHelper.GrayColour);
    }

    public void SetMedalStateIncomplete()
    {
        SetColour(ColourHelper.GrayColour);
    }

    // Lights the star and pulses its scale up and back.
    public void AnimateForMedalAward()
    {
        if (_awardTween != null && _awardTween.IsActive())
        {
            // Kill(true) completes a running pulse first, so the scale read below is the resting
            // one and repeated awards don't grow the star.
            _awardTween.Kill(true);
        }

        SetColour(ColourHelper.WhiteColour);
        float scale = transform.localScale.x;
        _awardTween = DOTween.Sequence();
        // Grows to 1.5 times in 0.15 seconds, then shrinks back in 0.3; the x scale is applied to
        // all axes.
        _awardTween.Append(transform.DOScale(scale * 1.5f, 0.15f));
        _awardTween.Append(transform.DOScale(scale, 0.3f));
    }

    // Keeps the alpha, which MedalInfoPanel.FadeTo animates.
    private void SetColour(Color colour)
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        colour.a = spriteRenderer.color.a;
        spriteRenderer.color = colour;
    }
}
