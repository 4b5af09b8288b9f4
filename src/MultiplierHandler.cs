/*
 * Each frame this reads the current player's multiplier and lowers its level once the level's time
 * has elapsed. It redraws the "x<value>" sprite only when the level differs from the one last
 * drawn. It then sets the sprite's alpha from how far the time has drained. The sprite is a child
 * of this camera, placed from the orthographic bounds read in Awake.
 */
using UnityEngine;
using HSGlobals;

/// <summary>
/// The HUD multiplier: drops a level each time the current level's time runs out, and shows the
/// multiplier value fading as that time drains. Nothing is shown at x1.
/// </summary>
[RequireComponent(typeof(Camera))]
public class MultiplierHandler : MonoBehaviour
{
    public float SafeAreaPaddingY = 15f;
    public Color MultiplierColour = ColourHelper.YellowColour;

    private Bounds _screenBounds;
    private GameObject _valueSprite;
    /// <summary>
    /// This starts at 0, so the first Update draws unless the multiplier's level is already 0.
    /// </summary>
    private int _shownLevel;

    void Awake()
    {
        _screenBounds = GetComponent<Camera>().OrthographicBounds();
    }

    void Update()
    {
        Multiplier multiplier = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).CurrentMultiplier;

        if (multiplier.HasMultiplierTimeElapsed)
        {
            // The drop happens before the comparison below, so a lowered level is redrawn in the
            // same frame.
            multiplier.DecreaseLevel();
        }

        if (multiplier.MultiplierLevel != _shownLevel)
        {
            _shownLevel = multiplier.MultiplierLevel;
            DrawMultiplier(multiplier.MultiplierValue);
        }

        if (_valueSprite != null)
        {
            Color colour = MultiplierColour;
            // Alpha goes from 1 at 0% drained to 0.25 at 100%, so 50% gives 0.625. Percentages
            // outside 0-100 are clamped.
            colour.a = Mathf.Lerp(1f, 0.25f, Mathf.Clamp01(multiplier.DrainPercentage / 100f));
            Charset.ColourCharSetSprite(_valueSprite, colour);
        }
    }

    private void DrawMultiplier(int value)
    {
        if (_valueSprite != null)
        {
            // The old sprite goes first, so only one value sprite is ever parented here.
            Destroy(_valueSprite);
            _valueSprite = null;
        }

        if (value <= 1)
        {
            return;
        }

        Rect rect;
        _valueSprite = Charset.Instance.GetStringAsSprite("x" + value, out rect, GameGlobals.SortingLayers.Foreground, GameGlobals.GameLayers.HUD);
        _valueSprite.layer = GameGlobals.GameLayers.HUD;
        _valueSprite.transform.parent = transform;
        // The sprite sits a quarter of the half-width left of centre and SafeAreaPaddingY below
        // the top edge of the view.
        _valueSprite.transform.localPosition = new Vector3(-_screenBounds.extents.x * 0.25f, _screenBounds.extents.y - SafeAreaPaddingY, 1f);
    }
}
