/*
 * Draws the full description of one medal, chosen by LevelNumber and MedalIndex, as wrapped text
 * under this object. Callers set those fields first and then call RenderDescription, which
 * replaces any earlier text. FadeTo animates the alpha of the current text.
 */
using UnityEngine;

public class MedalDescription : MonoBehaviour {

    private GameObject _Description;

    public int      MedalIndex  = 1;
    public int      LevelNumber = 1;
    public int      LineLength  = 40;
    public float    Scale       = 0.8f;
    
    public Color    Colour = ColourHelper.WhiteColour;

    //////////////////////////////////////////////////////////////////////////////////////////
    public void RenderDescription() {

        // Removes the previous text so that re-rendering after the level or medal changes does not
        // stack sprites.
        if(_Description != null) {
            Destroy(_Description);
        }

        // The medal is looked up from the current player's settings using the public fields, so
        // callers must set them before this call.
        MedalInfo medalInfo = PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).GetMedalInfo(LevelNumber, MedalIndex);
        
        float yPos = 0.0f;
        _Description = BuildDescriptionLine(medalInfo.MedalDescriptionFull, yPos);
    }

    public void FadeTo(float fadeTo, float duration) {
        // Does nothing until RenderDescription has built the text at least once.
        if(_Description != null) {
            Charset.AnimateAlpha(_Description, fadeTo, duration);
        }
    }
    //////////////////////////////////////////////////////////////////////////////////////////

    private GameObject BuildDescriptionLine(string description, float yPos) {

        Rect textSpriteArea;
        // LineLength is passed as the wrap width.
        GameObject sprite = Charset.Instance.GetWrappedStringAsSprite(description, LineLength, out textSpriteArea, 0.25f, true,
                                                                        HSGlobals.GameGlobals.SortingLayers.HUDElement, HSGlobals.GameGlobals.GameLayers.HUD);
        sprite.transform.parent = transform;

        sprite.transform.localPosition = new Vector3(0.0f, yPos);
        sprite.transform.localScale = new Vector3(Scale, Scale, Scale);

        Charset.ColourCharSetSprite(sprite, Colour);
        
        return sprite;
    }
}
