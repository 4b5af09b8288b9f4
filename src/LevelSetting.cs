/*
 * Draws the current level name in angle brackets as a text sprite to the right of this object,
 * replacing the previous sprite on each RenderSetting call; Start draws it once.
 */
using UnityEngine;

public class LevelSetting : MonoBehaviour
{
    private GameObject m_TextObject;
    public float XOffset = 40.0f;

    public void RenderSetting()
    {
        if (m_TextObject != null)
        {
            Destroy(m_TextObject);
        }

        // The name is read from LevelMapper when this runs, so callers must change the level
        // before calling RenderSetting.
        string levelString = "<" + LevelMapper.CurrentLevelName + ">";

        //Render the string
        Rect spriteSize;
        GameObject levelSpriteObject = Charset.Instance.GetStringAsSprite(levelString, out spriteSize, HSGlobals.GameGlobals.SortingLayers.Foreground, HSGlobals.GameGlobals.GameLayers.Default);
        levelSpriteObject.transform.parent = this.transform;

        levelSpriteObject.transform.localPosition = new Vector3(this.XOffset + (spriteSize.width * 0.5f), 0.0f);

        m_TextObject = levelSpriteObject;
    }

    private void Start()
    {
        this.RenderSetting();
    }
}
