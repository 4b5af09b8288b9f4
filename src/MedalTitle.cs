/*
 * Draws the name of the medal chosen by LevelNumber and MedalIndex as a scaled, coloured text
 * sprite under this object. RenderTitle replaces any earlier sprite, and FadeTo animates the alpha
 * of the current one. The info panel sets the fields and the colour before it calls RenderTitle.
 */
using UnityEngine;

public class MedalTitle : MonoBehaviour {

    private GameObject _Title;

    public int      MedalIndex  = 1;
    public int      LevelNumber = 1;
    public float    Scale       = 0.8f;

    public Color    Colour = ColourHelper.WhiteColour;
    
    public void RenderTitle() {

        // Clears the previous title so repeated renders after the level or medal changes leave one
        // sprite.
        if(_Title != null) {
            Destroy(_Title);
        }

        MedalInfo medalInfo = PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).GetMedalInfo(LevelNumber, MedalIndex);

        float yPos = 0.0f;
        _Title = BuildNameText(medalInfo.MedalName, yPos);
    }

    public void FadeTo(float fadeTo, float duration) {
        // Has no effect until RenderTitle has built a title.
        if(_Title != null) {
            Charset.AnimateAlpha(_Title, fadeTo, duration);
        }
    }

    /// <summary>
    /// Positions the text at yPos on this object's centre line and applies Scale and Colour.
    /// </summary>
    private GameObject BuildNameText(string name, float yPos) {

        Rect textSpriteArea;
        GameObject sprite = Charset.Instance.GetStringAsSprite(name, out textSpriteArea,
                                                                    HSGlobals.GameGlobals.SortingLayers.HUDElement, HSGlobals.GameGlobals.GameLayers.HUD);
        sprite.transform.parent = transform;

        sprite.transform.localPosition = new Vector3(0.0f, yPos);
        sprite.transform.localScale = new Vector3(Scale, Scale, Scale);

        Charset.ColourCharSetSprite(sprite, Colour);

        Debug.Log(Colour);
        return sprite;
    }
}
