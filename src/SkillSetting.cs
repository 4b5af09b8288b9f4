/*
 * Shows the player's skill level as a localized text sprite in angle brackets. The sprite is
 * rebuilt on each RenderSetting call after the previous one is destroyed. Start draws it once, and
 * the mission menu calls RenderSetting again after changing the skill.
 */
using UnityEngine;
using HyperSentinel;
using HyperSentinel.Localization;
using HSGlobals;

public class SkillSetting : MonoBehaviour
{
    private GameObject m_TextObject;
    public float XOffset = 40.0f;

    public void RenderSetting()
    {
        if (m_TextObject != null)
        {
            Destroy(m_TextObject);
        }

        PlayerSettings playerSettings = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);
        string skillLevelString = string.Empty;

		// Each of the five skill levels maps to its own localization key; any other value leaves
		// the string empty.
		switch (playerSettings.SkillLevel) 
        {
			case GameGlobals.SkillLevel.QALevels:
				skillLevelString = "<" + LocalizationManager.Instance.Value ("qa") + ">";
				break;
			case GameGlobals.SkillLevel.QALevelPlusInvincible:
				skillLevelString = "<" + LocalizationManager.Instance.Value ("invincible") + ">";
				break;
			case GameGlobals.SkillLevel.Normal:
				skillLevelString = "<" + LocalizationManager.Instance.Value ("normal") + ">";
				break;
			case GameGlobals.SkillLevel.Hard:
				skillLevelString = "<" + LocalizationManager.Instance.Value ("hard") + ">";
				break;
			case GameGlobals.SkillLevel.Retrogamer:
				skillLevelString = "<" + LocalizationManager.Instance.Value ("retro") + ">";
				break;
		}

        //Render the string
        Rect spriteSize;
        GameObject skillSpriteObject = Charset.Instance.GetStringAsSprite(skillLevelString, out spriteSize, GameGlobals.SortingLayers.Foreground, GameGlobals.GameLayers.Default);
        // The parent is set before localPosition so the offset is measured from this object; for
        // example, XOffset 40 and a 50-wide sprite give x = 65.
        skillSpriteObject.transform.parent = this.transform;

        skillSpriteObject.transform.localPosition = new Vector3(this.XOffset + (spriteSize.width * 0.5f), 0.0f);

        m_TextObject = skillSpriteObject;
    }

    private void Start()
    {
        this.RenderSetting();
    }
}
