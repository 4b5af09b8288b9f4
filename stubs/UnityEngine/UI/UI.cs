// Stand-in for the engine's UI components: Graphic, Text, RawImage, LayoutUtility (UnityEngine.UI).
namespace UnityEngine.UI
{
    public class Graphic : Behaviour { }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; } = 14;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public static class LayoutUtility
    {
        // A Text wants a line of fontSize per text line; anything else its rect height.
        public static float GetPreferredHeight(RectTransform rect)
        {
            Text t = rect.GetComponent<Text>();
            return t != null ? t.fontSize * t.text.Split('\n').Length : rect.sizeDelta.y;
        }
    }
}
