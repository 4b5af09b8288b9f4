/*
 * Draws the current sound volume as a "< value >" text sprite beside this object, rebuilding it on
 * Start and whenever RenderSetting is called, as SettingsOptionsRun does after a change.
 */
using UnityEngine;

using HyperSentinel;
using static HSGlobals.GameGlobals;
using HyperSentinel.Localization;

public class SoundSetting : MonoBehaviour
{
  public float XOffset = 20.0f;

  private GameObject m_TextObject;

  public void RenderSetting()
  {
    if (m_TextObject != null)
      GameObject.Destroy(m_TextObject);

    string[] possibleSettings = new string[]
    {
      // 0-10
      LocalizationManager.Instance.Value("off"),
      "1",  "2",  "3",  "4",  "5", "6", "7", "8", "9", "10"
    };

    var settings = PlayerSettingManager.Instance.Player(PlayerNumber);
    // The volume's integer value indexes the 11-entry table, so it must lie between 0 and 10;
    // entry 0 is the localized "off" text.
    string textValue = string.Format("< {0} >", possibleSettings[(int)settings.SoundVolume]);
    Rect textRect;
    GameObject valueObject = Charset.Instance.GetStringAsSprite(textValue, out textRect, SortingLayers.HUDElement, GameLayers.HUD);
    valueObject.transform.parent = this.transform;
    // Adding half the text width puts its left edge at XOffset when the sprite is anchored at its
    // centre.
    valueObject.transform.localPosition = new Vector3(XOffset + (textRect.width * 0.5f), 0.0f);
    m_TextObject = valueObject;
  }

  private void Start()
  {
    RenderSetting();
  }
}
