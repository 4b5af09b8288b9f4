using HSGlobals;
using UnityEngine;

// Draws a menu option's label, ending just left of the option's origin; its value (if any) starts
// right of the origin.
public class OptionRender : MonoBehaviour
{
    // Empty draws the option type's name.
    public string Text;

    private GameObject _text;

    void Start()
    {
        RenderOptionText(false);
    }

    public void RenderOptionText(bool disabled)
    {
        if (_text != null)
        {
            Destroy(_text);
        }

        string label = Text;
        OptionAction action = GetComponent<OptionAction>();
        if (string.IsNullOrEmpty(label) && action != null)
        {
            label = action.OptionType.ToString();
        }

        Rect rect;
        _text = Charset.Instance.GetStringAsSprite(label, out rect, GameGlobals.SortingLayers.HUDElement, GameGlobals.GameLayers.HUD);
        _text.transform.parent = transform;
        _text.transform.localPosition = new Vector3(-rect.width * 0.5f - 8f, 0f);
        Charset.ColourCharSetSprite(_text, disabled ? ColourHelper.GrayColour : ColourHelper.WhiteColour);
        if (disabled)
        {
            _text.name += " (disabled)";
        }
    }
}
