/*
 * Draws the player's current graphics mode as a Charset text object beside its label. It draws
 * once on Start, and RenderSetting is called again to redraw after a change.
 */
using HSGlobals;
using UnityEngine;

// Shows the graphics mode as "< mode >" to the right of the label.
public class GraphicsSetting : MonoBehaviour
{
    public float XOffset = 20.0f;

    private GameObject _textObject;

    public void RenderSetting()
    {
        // The old text is removed first, so repeated calls do not stack copies.
        if (_textObject != null)
        {
            Destroy(_textObject);
        }

        var settings = PlayerSettingManager.Instance.Player(GameGlobals.PlayerNumber);
        string textValue = string.Format("< {0} >", settings.GraphicsMode);
        Rect textRect;
        _textObject = Charset.Instance.GetStringAsSprite(textValue, out textRect, GameGlobals.SortingLayers.HUDElement, GameGlobals.GameLayers.HUD);
        _textObject.transform.parent = transform;
        // Half the text width is added to XOffset. For example, a width of 80 gives x 60.
        _textObject.transform.localPosition = new Vector3(XOffset + (textRect.width * 0.5f), 0.0f);
    }

    private void Start()
    {
        RenderSetting();
    }
}
