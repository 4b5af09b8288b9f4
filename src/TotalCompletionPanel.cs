/*
 * Shows the player's overall completion percentage as a coloured, scaled text sprite, replacing
 * any sprite left by an earlier BuildPanel call.
 */
using UnityEngine;
using HSGlobals;

public class TotalCompletionPanel : MonoBehaviour
{
    private GameObject _percentObject;

    public Color TextColour = ColourHelper.WhiteColour;
    public float TextScale = 1.0f;

    public void BuildPanel()
    {
        int percentComplete = HyperSentinel.PlayerCompletionStatus.GetTotalCompletionPercent(HSGlobals.GameGlobals.PlayerNumber);

        //Destroy any existing object
        if (_percentObject != null)
        {
            Destroy(_percentObject);
        }

        Rect percentSize;
        GameObject percentTextSprite = Charset.Instance.GetStringAsSprite(percentComplete.ToString() + "%", out percentSize, GameGlobals.SortingLayers.HUDElement, GameGlobals.GameLayers.HUD);
        Charset.ColourCharSetSprite(percentTextSprite, this.TextColour);
        percentTextSprite.transform.parent = this.transform;

        //Position it correctly
        float xOffsetMaxLeft = 3.0f;
        // A 20-wide "75%" gives -(10 - 3) = -7. For a sprite centred on its origin, this keeps the
        // right edge at x = 3 whatever the width, so longer numbers grow to the left.
        float xOffset = -(percentSize.width * 0.5f - xOffsetMaxLeft);
        // The offset is multiplied by TextScale to match the scale applied to the sprite below.
        percentTextSprite.transform.localPosition = new Vector3(xOffset * TextScale, 0.0f, 0.0f);

        float textScale = this.TextScale;
        percentTextSprite.transform.localScale = new Vector3(textScale, textScale, textScale);

        _percentObject = percentTextSprite;
    }
}
