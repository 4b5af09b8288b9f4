/*
 * Builds text as sprite objects: every entry point upper-cases its text and passes one or more
 * lines to Build. Build creates the shared glyph sprite on first use, puts one child per character
 * on a 16-unit grid and returns a rect centred on the parent. The colour and alpha helpers act on
 * every child renderer, including inactive ones. One lazily created Instance holds the glyph.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// The bitmap font: text and numbers built as one sprite object per character, centred on the
// parent, which is named after its text. The font has capitals only.
public class Charset
{
    private const float GlyphSize = 16f;

    private static Charset _instance;
    private Sprite _glyph;

    public static Charset Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Charset();
            }
            return _instance;
        }
    }

    public GameObject GetStringAsSprite(string text, out Rect rect, string sortingLayer, int layer)
    {
        return Build(new List<string> { Upper(text) }, Upper(text), 0f, true, out rect, sortingLayer, layer);
    }

    public GameObject GetIntAsSprite(int value, out Rect rect, int digits, string sortingLayer, int layer)
    {
        // Numbers are zero-padded on the left. For example, 42 with 5 digits gives "00042", and a
        // number longer than digits is not cut.
        string text = value.ToString().PadLeft(digits, '0');
        return GetStringAsSprite(text, out rect, sortingLayer, layer);
    }

    // Breaks at spaces into lines of at most lineLength characters; lineSpacing is a fraction of
    // the glyph height, and centred lines are centred on the block, else left-aligned.
    public GameObject GetWrappedStringAsSprite(string text, int lineLength, out Rect rect, float lineSpacing, bool centred, string sortingLayer, int layer)
    {
        var lines = new List<string>();
        string line = string.Empty;
        foreach (string word in Upper(text).Split(' '))
        {
            // A word that would overflow starts a new line. For example, with length 10, "HELLO
            // BIG" (9) fits, and adding "WORLD" would make 15, so it breaks. A word longer than
            // the limit still stays whole on its own line.
            if (line.Length > 0 && line.Length + 1 + word.Length > lineLength)
            {
                lines.Add(line);
                line = string.Empty;
            }
            line = line.Length > 0 ? line + " " + word : word;
        }
        lines.Add(line);
        return Build(lines, Upper(text), lineSpacing, centred, out rect, sortingLayer, layer);
    }

    public static void ColourCharSetSprite(GameObject text, Color c)
    {
        foreach (SpriteRenderer r in text.GetComponentsInChildren<SpriteRenderer>(true))
        {
            r.color = c;
        }
    }

    public static void AnimateAlpha(GameObject text, float alpha, float duration)
    {
        foreach (SpriteRenderer r in text.GetComponentsInChildren<SpriteRenderer>(true))
        {
            // Running fades are killed first, so an older tween cannot overwrite the new alpha.
            r.DOKill();
            if (duration <= 0f)
            {
                Color c = r.color;
                r.color = new Color(c.r, c.g, c.b, alpha);
            }
            else
            {
                // SetUpdate(true) lets the fade run independently of Time.timeScale, so it still
                // plays while the game is paused.
                r.DOFade(alpha, duration).SetUpdate(true);
            }
        }
    }

    private static string Upper(string text)
    {
        return (text ?? string.Empty).ToUpperInvariant();
    }

    private GameObject Build(List<string> lines, string name, float lineSpacing, bool centred, out Rect rect, string sortingLayer, int layer)
    {
        if (_glyph == null)
        {
            _glyph = Sprite.Create(new Texture2D((int)GlyphSize, (int)GlyphSize), new Rect(0f, 0f, GlyphSize, GlyphSize), new Vector2(0.5f, 0.5f), 1f);
        }

        int longest = 0;
        foreach (string line in lines)
        {
            longest = Mathf.Max(longest, line.Length);
        }
        float width = longest * GlyphSize;
        // For example, two lines with spacing 0.5 give a line step of 24 and a height of 16 + 24 =
        // 40.
        float lineStep = GlyphSize * (1f + lineSpacing);
        float height = GlyphSize + (lines.Count - 1) * lineStep;

        var parent = new GameObject("Text: " + name);
        parent.layer = layer;
        for (int l = 0; l < lines.Count; l++)
        {
            string line = lines[l];
            // A centred line starts half its own width left of the centre. Left-aligned lines all
            // start at the left edge of the widest line.
            float left = centred ? -line.Length * GlyphSize * 0.5f : -width * 0.5f;
            // The first line's centre sits half a glyph below the top. For a height of 40, that is
            // y 12, and the second line is at -12.
            float y = height * 0.5f - GlyphSize * 0.5f - l * lineStep;
            for (int i = 0; i < line.Length; i++)
            {
                // A space keeps its cell but gets no object.
                if (line[i] == ' ')
                {
                    continue;
                }
                var glyph = new GameObject(line[i].ToString());
                glyph.layer = layer;
                glyph.transform.SetParent(parent.transform, false);
                glyph.transform.localPosition = new Vector3(left + (i + 0.5f) * GlyphSize, y, 0f);
                SpriteRenderer r = glyph.AddComponent<SpriteRenderer>();
                r.sprite = _glyph;
                if (!string.IsNullOrEmpty(sortingLayer))
                {
                    r.sortingLayerName = sortingLayer;
                }
            }
        }

        rect = new Rect(-width * 0.5f, -height * 0.5f, width, height);
        return parent;
    }
}
