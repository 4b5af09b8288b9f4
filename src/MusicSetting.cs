/*
 * This builds the sprite showing the current player's music level to the right of its object. Each
 * RenderSetting call replaces the previous sprite.
 */
using HSGlobals;
using HyperSentinel.Localization;
using UnityEngine;

// Shows the music level as "< value >" to the right of the label.
public class MusicSetting : MonoBehaviour
{
    public float XOffset = 20.0f;

    private GameObject _textObject;

    public void RenderSetting()
    {
        if (_textObject != null)
        {
            Destroy(_textObject);
        }

        var settings = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);
        // Off shows the localised word, and every other level shows its numeric enum value.
        string value = settings.MusicVolume == VolumeLevel.Off
            ? LocalizationManager.Instance.Value("off")
            : ((int)settings.MusicVolume).ToString();
        Rect textRect;
        _textObject = Charset.Instance.GetStringAsSprite(string.Format("< {0} >", value), out textRect, GameGlobals.SortingLayers.HUDElement, GameGlobals.GameLayers.HUD);
        _textObject.transform.parent = transform;
        // The sprite is centred on its position, so half its width is added to put its left edge
        // at XOffset.
        _textObject.transform.localPosition = new Vector3(XOffset + (textRect.width * 0.5f), 0.0f);
    }

    private void Start()
    {
        RenderSetting();
    }
}
