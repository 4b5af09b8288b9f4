/*
 * Shows one medal's icon and name for the level stored in player settings, where MedalNumber picks
 * the medal. RenderSetting swaps the child icon between the complete and incomplete sprites based
 * on the player's progress. It also rebuilds the name text in the given colour. It draws in yellow
 * at start, and the medal info screen calls it again with yellow or white as focus moves.
 */
using UnityEngine;
using HSGlobals;

public class MedalTypeSetting : MonoBehaviour {

    public Sprite    MedalComplete;
    public Sprite    MedalIncomplete;

    private GameObject m_TextObject;

    public float XOffset        = 40.0f;
    
    public int  MedalNumber     = 1;
    ///////////////////////////////////////////////////////////////////////////////////////////////////
    public void RenderSetting(Color textColour) {

        // The old text is removed first, so a redraw never stacks sprites.
        if(m_TextObject != null) {
            Destroy(m_TextObject);
        }

        int level = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).MedalInfoCurrentLevel;
        int medal = MedalNumber;

        MedalInfo info = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).GetMedalInfo(level, medal);

        Transform tr = transform.Find("MenuOption");
        if(tr != null) {

            SpriteRenderer icon = tr.GetComponent<SpriteRenderer>();
            if(icon != null) {
                // Uses the complete sprite only when the player has earned this medal on this
                // level.
                if(PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).IsMedalAchieved(level, medal)) {
                    icon.sprite = MedalComplete;
                }else {
                    icon.sprite = MedalIncomplete;
                }
            }
        }
        
        // With no medal info, no text is rebuilt, and the earlier text has already been destroyed,
        // so no name appears.
        if(info != null) {

            Rect textSpriteArea;
            float scale = 0.85f;
            GameObject textSprite = Charset.Instance.GetStringAsSprite(info.MedalName, out textSpriteArea,
                                                                            GameGlobals.SortingLayers.HUDElement, GameGlobals.GameLayers.HUD);
            Charset.ColourCharSetSprite(textSprite, textColour);
            textSprite.transform.parent = transform;
            textSprite.transform.localScale = new Vector3(scale, scale, scale);
            // The half-width offset uses the scaled width, so a width of 100 at scale 0.85 with
            // XOffset 40 gives x = 40 + 42.5 = 82.5.
            textSprite.transform.localPosition = new Vector3(XOffset + textSpriteArea.width * scale * 0.5f, 0.0f);
            m_TextObject = textSprite;
        }        
    }

	// Use this for initialization
	void Start () {
        // Yellow is the colour the medal info screen uses for names that do not have focus.
        RenderSetting(Color.yellow);
	}	
}
