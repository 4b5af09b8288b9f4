using UnityEngine;
using System.Collections.Generic;
using System;
using static HSGlobals.GameGlobals;

[RequireComponent(typeof(Camera))]
public class TargetHandler : MonoBehaviour
{
    public float SafeAreaPaddingX = 15F;
    public float SafeAreaPaddingY = 15F;

    public int TargetsLeftForSurge = 5;
    public int TargetsLeftForBounce = 5;

    public Texture2D _targetImage;

    public Sprite _bossTargetSprite;

    public Color TargetCountColour = ColourHelper.GreenColour;

    private Bounds _ScreenBounds;

    private Camera _HUDCamera;

    private SurgeManager _SurgeManager;

    private GameObject _TargetImageSprite;

    private GameObject _TargetCountSprite;

    private bool _isBossTargets = false;

    private GameplayManager _gameplayManager;

    private int _TargetCount;

    public int TargetsRemaining
    {
        get
        {
            return _TargetCount;
        }
    }

    public void TargetDestroyed()
    {
        // The count is not clamped, so extra calls take it below zero, which the surge check
        // treats the same as zero.
        _TargetCount--;
        UpdateSurgeState();
        DrawTargetCount();
    }

    public void ClearAllTargets()
    {
        _TargetCount = 0;
        DrawTargetCount();
    }

    public void BuildBossTargets(int numberOfTargets)
    {
        _isBossTargets = true;
        _TargetCount = numberOfTargets;
        if (_bossTargetSprite != null)
        {
            _TargetImageSprite.GetComponent<SpriteRenderer>().sprite = _bossTargetSprite;
        }
        DrawTargetCount();
    }

    void Awake()
    {
        _HUDCamera = GetComponent<Camera>();
        _ScreenBounds = _HUDCamera.OrthographicBounds();
        _SurgeManager = UnityEngine.Object.FindObjectOfType<SurgeManager>();
        GameObject game = GameObject.FindGameObjectWithTag(GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }
    }

    // Use this for initialization
    void Start()
    {
        // This must run before the count is built and drawn, since both drawing steps need the
        // image object.
        _TargetImageSprite = SpriteHelper.CreateGameObjectFromTexture("target-image", _targetImage, true);

        // Hiding the image also hides the count, because DrawTargetCount returns early while the
        // image is inactive.
        if (_gameplayManager.IsSurgeMode)
        {
            _TargetImageSprite.SetActive(false);
        }

        BuildTargetCount();
        DrawTargetImage();
        DrawTargetCount();

        if (_gameplayManager.IsBossRunMode)
        {
            // Boss runs start at zero targets and swap in the boss icon; BuildBossTargets must
            // follow Start, which creates the sprite it dereferences.
            BuildBossTargets(0);
        }

    }
    // Update is called once per frame
    void Update()
    {

    }

    void BuildTargetCount()
    {
        // Build the target count from the number of targets remaining
        _TargetCount = 0;
        // Find number of active target in the scene
        GameObject destroyer = GameObject.FindGameObjectWithTag(GameObjectTags.Destroyer);
        if (destroyer != null)
        {
            TargetDisplay[] targets = destroyer.GetComponentsInChildren<TargetDisplay>();
            if (targets != null)
            {
                List<TargetDisplay> targetList = new List<TargetDisplay>(targets);
                _TargetCount = targetList.Count;
            }
        }
    }

    /// <summary>
    /// Draws the target image and places it in the top right area of the screen
    /// on the foreground sorting layer.
    /// </summary>
    void DrawTargetImage()
    {
        if (_TargetImageSprite == null)
        {
            Debug.Log("Target image could not be displayed because a target sprite has not been set.");
            return;
        }
        float posX = _ScreenBounds.extents.x * 0.75F;
        SpriteRenderer spriteRenderer = _TargetImageSprite.GetComponent<SpriteRenderer>();
        _TargetImageSprite.layer = GameLayers.HUD;
        _TargetImageSprite.transform.parent = transform;
        _TargetImageSprite.transform.localPosition = new Vector3(posX, _ScreenBounds.extents.y - SafeAreaPaddingY, 1F);
        spriteRenderer.sortingLayerName = SortingLayers.Foreground;
    }

    /// <summary>
    /// Draws the target count in its own game object. Destroys the existing game object.
    /// </summary>
    void DrawTargetCount()
    {

        // If there isn't a target sprite, we don't need to display the count as there will never be any targets.
        if (_TargetImageSprite == null)
        {
            return;
        }

        if (_TargetImageSprite.activeSelf == false)
        {
            return;
        }

        // The count is rebuilt as a new object on every change, so the previous one is destroyed
        // first to avoid stacking duplicates.
        if (_TargetCountSprite != null)
        {
            UnityEngine.Object.Destroy(_TargetCountSprite);
        }

        Rect spriteDimensions;

        // Two character slots are requested for the count, for example 7 given as "07".
        int numChars = 2; // Using "00" to refer to each target.
        GameObject characters = Charset.Instance.GetIntAsSprite(_TargetCount, out spriteDimensions, numChars, SortingLayers.Foreground, GameLayers.HUD);
        Charset.ColourCharSetSprite(characters, TargetCountColour);
        characters.layer = GameLayers.HUD;
        characters.transform.parent = transform;
        // The count sits one sprite width to the right of the image's x, which is three quarters
        // of the half-width.
        characters.transform.localPosition = new Vector3(_TargetImageSprite.transform.localPosition.x + spriteDimensions.width, _ScreenBounds.extents.y - SafeAreaPaddingY, 1F);
        _TargetCountSprite = characters;
    }

    void UpdateSurgeState()
    {

        // Boss runs never drive the surge state, so killing boss targets leaves SurgeManager
        // untouched.
        if (_isBossTargets)
        {
            return;
        }

        // Outside surge mode the target count alone drives SurgeManager; in surge mode this method
        // changes nothing.
        if (_gameplayManager.IsSurgeMode)
        {
            return;
        }

        // More than TargetsLeftForSurge targets left keeps a single surge; at or below it the surge
        // starts.
        if (_TargetCount > TargetsLeftForSurge)
        {
            _SurgeManager.CurrentState = SurgeManager.SurgeState.Single;
        }
        else if (_TargetCount <= TargetsLeftForSurge && _TargetCount > 0)
        {
            // The Started event fires only on the first drop into the 1 to TargetsLeftForSurge
            // range; later kills in that range find the state already Surge and stay silent.
            if (_SurgeManager.CurrentState != SurgeManager.SurgeState.Surge && !_gameplayManager.IsSurgeMode)
            {
                gameEvent.SendSurgeEvent(GameEvent.Types.SurgeEvent.Phase.Started);
            }
            _SurgeManager.CurrentState = SurgeManager.SurgeState.Surge;
        }
        else if (_TargetCount <= 0)
        {
            // Ended fires every time the count reaches zero or below, including any call after the
            // state is already Disabled.
            if (!_gameplayManager.IsSurgeMode)
            {
                gameEvent.SendSurgeEvent(GameEvent.Types.SurgeEvent.Phase.Ended);
            }
            _SurgeManager.CurrentState = SurgeManager.SurgeState.Disabled;
        }
    }

}
