/*
 * Shows the player's current game mode as a localized text sprite in angle brackets, placed to the
 * right of this object. RenderSetting destroys the sprite from the last call, builds a new one
 * from the mode stored in the player's settings and keeps a reference to it for the next call.
 * Start draws it once, and the mission menu calls RenderSetting again after changing the mode.
 */
using UnityEngine;
using HyperSentinel;
using HyperSentinel.Localization;

public class GameModeSetting : MonoBehaviour
{
    /// <summary>
    /// Sprite from the previous render, destroyed before the next one is built so that only one
    /// label exists.
    /// </summary>
    private GameObject m_TextObject;
    public float XOffset = 40.0f;

    public void RenderSetting()
    {
        if (m_TextObject != null)
        {
            Destroy(m_TextObject);
        }

        PlayerSettings playerSettings = PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber);
        string gameModeString = string.Empty;

        // A mode that matches none of the three cases leaves the string empty, and
        // GetStringAsSprite is still called with it.
        switch (playerSettings.GameMode)
        {
            case HSGlobals.GameGlobals.GameMode.Arcade:
                gameModeString = "<" + LocalizationManager.Instance.Value("arcade") + ">";
                break;
            case HSGlobals.GameGlobals.GameMode.Horde:
                gameModeString = "<" + LocalizationManager.Instance.Value("survival") + ">";
                break;
            case HSGlobals.GameGlobals.GameMode.BossRun:
                gameModeString = "<" + LocalizationManager.Instance.Value("boss") + ">";
                break;
        }

        //Render the string
        Rect spriteSize;
        GameObject gameModeSpriteObject = Charset.Instance.GetStringAsSprite(gameModeString, out spriteSize, HSGlobals.GameGlobals.SortingLayers.Foreground, HSGlobals.GameGlobals.GameLayers.Default);
        // The parent is set before localPosition so that the position is measured from this
        // object.
        gameModeSpriteObject.transform.parent = this.transform;

        // With the default XOffset of 40 and a 30-wide sprite, x = 40 + 15 = 55, so wider text is
        // pushed further right by half its width.
        gameModeSpriteObject.transform.localPosition = new Vector3(this.XOffset + (spriteSize.width * 0.5f), 0.0f);

        m_TextObject = gameModeSpriteObject;
    }

    private void Start()
    {
        this.RenderSetting();
    }
}
