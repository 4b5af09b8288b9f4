using UnityEngine;
using DG.Tweening;
using HSGlobals;

/// <summary>
/// HUD banner messages: the text slides in from the right, holds, and slides out to the left. A
/// new message replaces the one showing.
/// </summary>
[RequireComponent(typeof(Camera))]
public class MessageBannerHandler : MonoBehaviour
{
    private const float SlideDuration = 0.5f;
    private const float HoldDuration = 2f;

    private Bounds _screenBounds;
    private GameObject _banner;
    private Sequence _sequence;

    public Color MessageColour { get; set; }

    public float BannerYPos { get; set; }

    void Awake()
    {
        _screenBounds = GetComponent<Camera>().OrthographicBounds();
        MessageColour = ColourHelper.WhiteColour;
    }

    /// <summary>
    /// duration is held on top of the standard hold time.
    /// </summary>
    public void ShowBannerMessage(string text, float duration)
    {
        if (_sequence != null)
        {
            _sequence.Kill();
        }
        if (_banner != null)
        {
            Destroy(_banner);
        }

        Rect rect;
        GameObject banner = Charset.Instance.GetStringAsSprite(text, out rect, GameGlobals.SortingLayers.HUDElement, GameGlobals.GameLayers.HUD);
        Charset.ColourCharSetSprite(banner, MessageColour);
        banner.layer = GameGlobals.GameLayers.HUD;
        banner.transform.parent = transform;
        float edgeX = _screenBounds.extents.x + rect.width;
        banner.transform.localPosition = new Vector3(edgeX, BannerYPos, 1f);
        _banner = banner;

        _sequence = DOTween.Sequence();
        _sequence.Append(banner.transform.DOLocalMove(new Vector3(0f, BannerYPos, 1f), SlideDuration));
        _sequence.AppendInterval(HoldDuration + duration);
        _sequence.Append(banner.transform.DOLocalMove(new Vector3(-edgeX, BannerYPos, 1f), SlideDuration));
        _sequence.AppendCallback(() => Destroy(banner));
    }
}
