/*
 * Shows the player's medal completion as text such as "M75%", parented under this object. Each
 * BuildPanel call destroys the sprite from the previous call and builds a new one, so repeated
 * calls leave a single label.
 */
using UnityEngine;
using HSGlobals;
using HyperSentinel;

public class MedalCompletionPanel : MonoBehaviour {

    private GameObject _percentObject;

    public Color TextColour     = ColourHelper.WhiteColour;
    public float TextScale      = 1.0f;

    // BuildPanel : this function renders the medal percentage 0 to 100% complete as Mxx%
    public void BuildPanel() {

        int percentComplete = PlayerCompletionStatus.GetMedalCompletionPercent(GameGlobals.PlayerNumber);
        
        // remove any existing sprite
        if(_percentObject != null) {
            Destroy(_percentObject);
        }

        // The out rect gives the text width that is used for the offset below.
        Rect textSpriteArea;
        GameObject sprite = Charset.Instance.GetStringAsSprite("M" + percentComplete.ToString() + "%", out textSpriteArea,
                                                                    GameGlobals.SortingLayers.HUDElement, GameGlobals.GameLayers.HUD);
        Charset.ColourCharSetSprite(sprite, TextColour);
        sprite.transform.parent = transform;
            
        // centre the text
        float xOffset = textSpriteArea.width * 0.5f - 4.0f;
        sprite.transform.localPosition = new Vector3(xOffset * TextScale, 0.0f, 0.0f);
        sprite.transform.localScale = new Vector3(TextScale, TextScale, TextScale);

        // Kept so the next BuildPanel call can remove this sprite.
        _percentObject = sprite;
    }
}
