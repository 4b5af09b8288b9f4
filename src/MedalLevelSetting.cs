/*
 * Shows the medal info screen's current level name as "<name>", placed to the right of XOffset.
 * The text is drawn on Start and again whenever RenderSetting is called after the stored level
 * changes, and each new sprite replaces the one before it.
 */
using UnityEngine;
using HSGlobals;

public class MedalLevelSetting : MonoBehaviour {

    private GameObject m_TextObject;

    public float XOffset = 40.0f;

    ///////////////////////////////////////////////////////////////////////////////////////////////////
    public void RenderSetting() {

        if(m_TextObject != null) {
            Destroy(m_TextObject);
        }

        // The level is read from player settings, not passed in, so a caller must store the new
        // level before calling this.
        int level = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber).MedalInfoCurrentLevel;

        Rect textSpriteArea;
        GameObject sprite = Charset.Instance.GetStringAsSprite("<" + LevelMapper.LevelName(level) + ">",
                                                                out textSpriteArea,
                                                                GameGlobals.SortingLayers.HUDElement, GameGlobals.GameLayers.HUD);
        sprite.transform.parent = transform;
        // Shifts the text by half its width, so a width of 60 with XOffset 40 puts it at x = 70.
        sprite.transform.localPosition = new Vector3(XOffset + textSpriteArea.width * 0.5f, 0.0f);
        m_TextObject = sprite;
    }

    private void Start () {
        RenderSetting();
    }	
}
