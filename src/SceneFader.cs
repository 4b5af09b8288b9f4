/*
 * Screen fade between scenes using a black overlay. The first Instance access creates a persistent
 * object, and Awake gives it a one-pixel sprite drawn above everything. FadeToScene stretches the
 * overlay over the camera view, fades it in, loads the scene and fades it out, and _fading blocks
 * overlapping calls until that second fade ends.
 */
using DG.Tweening;
using HSGlobals;
using UnityEngine;
using UnityEngine.SceneManagement;

// Fades the screen to black, loads the scene, then fades back in. Kept across scenes.
public class SceneFader : MonoBehaviour
{
    private const float FadeTime = 0.5f;

    private static SceneFader _instance;
    private SpriteRenderer _overlay;
    private bool _fading;

    public static SceneFader Instance
    {
        get
        {
            if (_instance == null)
            {
                var fader = new GameObject("SceneFader");
                DontDestroyOnLoad(fader);
                _instance = fader.AddComponent<SceneFader>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _overlay = gameObject.AddComponent<SpriteRenderer>();
        // At one pixel per unit, the local scale set later equals the overlay's size in world
        // units.
        _overlay.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f), 1f);
        _overlay.color = new Color(0f, 0f, 0f, 0f);
        _overlay.sortingLayerName = GameGlobals.SortingLayers.Foreground;
        _overlay.sortingOrder = short.MaxValue;
    }

    public bool Fading()
    {
        return _fading;
    }

    // Calls made while a fade runs are ignored; fadeMusic fades the music out with the screen.
    public void FadeToScene(string scene, bool fadeMusic = true)
    {
        if (_fading)
        {
            return;
        }
        _fading = true;

        Camera cam = Camera.main;
        if (cam != null)
        {
            Bounds bounds = CameraHelper.SceneCameraBounds;
            transform.position = new Vector3(bounds.center.x, bounds.center.y, cam.transform.position.z + 1f);
            transform.localScale = new Vector3(bounds.size.x, bounds.size.y, 1f);
        }

        if (fadeMusic)
        {
            AudioUtils.GetMusicPlayer().FadeToVolume(0f, FadeTime);
        }

        _overlay.DOKill();
        // SetUpdate(true) uses unscaled time, so the fade still runs when the time scale is zero.
        _overlay.DOFade(1f, FadeTime).SetUpdate(true).OnComplete(() =>
        {
            SceneManager.LoadScene(scene);
            // The overlay object survives the load, so the same renderer fades back out.
            _overlay.DOFade(0f, FadeTime).SetUpdate(true).OnComplete(() => _fading = false);
        });
    }
}
