/*
 * Shows a sprite prompt with optional localized text beside it, fades both in and out, and can pin
 * itself to the camera's left edge. Awake caches the SpriteRenderer, and Start sets the sprite
 * only for the Default prompt type. Each Show rebuilds the text object, applies PromptScale, then
 * fades in over half a second. The sprite fades use SetUpdate(true), so they ignore Time.timeScale
 * and still run while the game is paused.
 */
using DG.Tweening;
using GlobalExtensions;
using HSGlobals;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ImagePrompt : MonoBehaviour
{
    public enum PlatformPromptTypes: int 
    {
        Default,
        Switch
    }
    
    public PlatformPromptTypes PlatformPromptType;
    public Sprite PromptImage;
    public float SafeAreaPaddingX = 40;
    public string PromptText;
    public Color PromptTextColour = ColourHelper.WhiteColour;
    public Vector3 PromptScale = new Vector3(1, 1, 1);
    public string PromptSortingLayer = HSGlobals.GameGlobals.SortingLayers.Foreground;
    public bool SnapToLeft = true;
    public bool SupressForAndroid;
    public bool SupressForPCMAC;
    public bool SupressForSwitch;
    public bool AnimateFadeIn = true;
    SpriteRenderer _spriteRenderer;
    GameObject _optionText;
    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        // This disables only the component, not the GameObject, so Show and Hide can still be
        // called.
        if (PlatformPromptType != PlatformPromptTypes.Default)
        {
            enabled = false;
        }
        else if (PromptImage != default)
        {
            _spriteRenderer.sprite = PromptImage;
        }
        
        // This runs whatever the prompt type, so it also hides non-Default prompts.
        if (SupressForPCMAC)
        {
            gameObject.SetActive(false);
        }
    }
    
    public void SnapToPosition()
    {
        if (!SnapToLeft)
        {
            return;
        }

        if (_spriteRenderer == default)
        {
            return;
        }
        
        // Padding grows with the horizontal scale. With extents.x 960, padding 40 and scale 1, x =
        // -920, which is 40 units inside the left edge.
        float x = -CameraHelper.SceneCameraBounds.extents.x + (SafeAreaPaddingX * PromptScale.x);
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }

    public void SnapToPosition(Camera camera)
    {
        if (!SnapToLeft)
        {
            return;
        }

        if (_spriteRenderer == default)
        {
            return;
        }
        
        var bounds = camera.OrthographicBounds();
        
        float x = -bounds.extents.x + (SafeAreaPaddingX * PromptScale.x);
        // Unlike the overload above, this one sets localPosition, so the result is relative to the
        // parent.
        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
    }

    public void Hide()
    {
        if (!AnimateFadeIn)
        {
            return;
        }

        if (_spriteRenderer != default)
        {
            // A zero duration hides the sprite at once. When AnimateFadeIn is false, Hide does
            // nothing.
            _spriteRenderer.DOFade(0, 0).SetUpdate(true);
        }

        if (_optionText != default)
        {
            _optionText.AnimateAlpha(0, 0);
        }
    }

    public void Show()
    {
        BuildPromptText();
        
        transform.localScale = PromptScale;

        if (!AnimateFadeIn)
        {
            return;
        }

        if (_spriteRenderer != default)
        {
            _spriteRenderer.DOFade(1, 0.5f).SetUpdate(true);
        }

        if (_optionText != default)
        {
            _optionText.AnimateAlpha(1, 0.5f);
        }
    }

    void BuildPromptText()
    {
        // Removing the old text stops copies from piling up when Show is called more than once.
        if (_optionText != default)
        {
            Destroy(_optionText);
        }
        
        if (PromptText.IsNullOrEmpty())
        {
            return;
        }
        
        // Keys are lowercased before lookup.
        var text = HyperSentinel.Localization.LocalizationManager.Instance.Value(PromptText.ToLowerInvariant());

        Rect bounds;
        _optionText = Charset.Instance.GetStringAsSprite(text, out bounds, PromptSortingLayer, HSGlobals.GameGlobals.GameLayers.HUD);
        _optionText.transform.parent = transform;
        // If both are centred, this puts the text right next to the sprite. A text width of 100
        // and a sprite width of 32 give x = 66.
        _optionText.transform.localPosition = new Vector3((bounds.width * 0.5f) + (_spriteRenderer.size.x * 0.5f), 0);
        _optionText.transform.localScale = new Vector3(1, 1, 1);
        _optionText.ColourCharSetSprite(PromptTextColour);
        _optionText.SortingOrder(0);
    }
}
