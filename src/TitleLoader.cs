/*
 * Keeps menu captions as a stack: a non-empty caption is pushed, and an empty one pops the top.
 * Each call fades out and destroys the caption sprite on screen. The title artwork is then faded
 * in when the stack is empty, or out when it isn't. A new sprite is built for the caption now on
 * top.
 */
using System.Collections.Generic;
using DG.Tweening;
using HSGlobals;
using UnityEngine;

// On the title object: cross-fades the title artwork into a menu caption. An empty caption goes
// back to the previous caption, or to the title when there is none.
public class TitleLoader : MonoBehaviour
{
    public float FadeTime = 0.25f;
    public float CaptionScale = 2.5f;
    public Color CaptionColour = ColourHelper.WhiteColour;

    private readonly List<string> _captions = new List<string>();
    private SpriteRenderer _title;
    private GameObject _caption;

    void Awake()
    {
        _title = GetComponent<SpriteRenderer>();
    }

    public void FadeToCaption(string caption)
    {
        if (!string.IsNullOrEmpty(caption))
        {
            _captions.Add(caption);
        }
        else if (_captions.Count > 0)
        {
            // An empty caption with nothing stacked pops nothing and just fades the title back in.
            _captions.RemoveAt(_captions.Count - 1);
        }

        if (_caption != null)
        {
            Charset.AnimateAlpha(_caption, 0f, FadeTime);
            // The old caption is destroyed only once its fade-out has finished.
            Destroy(_caption, FadeTime);
            _caption = null;
        }

        bool showTitle = _captions.Count == 0;
        if (_title != null)
        {
            // This stops an earlier title fade that is still running from fighting the new one.
            // SetUpdate(true) lets the fade run while time is scaled to zero.
            _title.DOKill();
            _title.DOFade(showTitle ? 1f : 0f, FadeTime).SetUpdate(true);
        }
        if (showTitle)
        {
            return;
        }

        Rect rect;
        _caption = Charset.Instance.GetStringAsSprite(_captions[_captions.Count - 1], out rect, GameGlobals.SortingLayers.Foreground, GameGlobals.GameLayers.Default);
        _caption.transform.parent = transform;
        _caption.transform.localPosition = Vector3.zero;
        _caption.transform.localScale = new Vector3(CaptionScale, CaptionScale, CaptionScale);
        // The caption starts fully transparent and fades up to CaptionColour's own alpha.
        Charset.ColourCharSetSprite(_caption, new Color(CaptionColour.r, CaptionColour.g, CaptionColour.b, 0f));
        Charset.AnimateAlpha(_caption, CaptionColour.a, FadeTime);
    }
}
