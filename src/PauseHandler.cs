using UnityEngine;
using InControl;
using HSGlobals;

/// <summary>
/// The pause screen: "paused" over the level's pause menu, a settings menu on the HUD. The pause
/// button hides the menus and unpauses.
/// </summary>
[RequireComponent(typeof(Camera))]
public class PauseHandler : MonoBehaviour
{
    public Color TextColour = ColourHelper.WhiteColour;
    public MenuSelector PauseMenu;

    private GameplayManager _gameplayManager;
    private SentinelInput.ControlActions _actions;
    private GameObject _screen;
    private int _shownFrame;

    void Awake()
    {
        GameObject game = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }
    }

    // SentinelInput reads the pause button only to pause; the same bindings resume here.
    void Start()
    {
        _actions = new SentinelInput.ControlActions();
        _actions.Pause.AddDefaultBinding(Key.P);
        _actions.Pause.AddDefaultBinding(Key.H);
        _actions.Pause.AddDefaultBinding(InputControlType.Command);
        _actions.Pause.AddDefaultBinding(InputControlType.Menu);
    }

    public void Run()
    {
        Rect rect;
        _screen = Charset.Instance.GetStringAsSprite("paused", out rect, GameGlobals.SortingLayers.HUDElement, GameGlobals.GameLayers.HUD);
        Charset.ColourCharSetSprite(_screen, TextColour);
        _screen.layer = GameGlobals.GameLayers.HUD;
        _screen.transform.parent = transform;
        _screen.transform.localPosition = new Vector3(0f, 20f, 1f);
        _screen.transform.localScale = new Vector3(2f, 2f, 2f);
        PauseMenu.SelectToView();
        // The press that paused must not also unpause.
        _shownFrame = Time.frameCount;
    }

    // Runs while time is stopped: Update keeps going at time scale 0.
    void Update()
    {
        if (!_gameplayManager.IsPaused || Time.frameCount == _shownFrame)
        {
            return;
        }

        _actions.Device = PlatformUserManager.GetActiveInputDevice();
        if (_actions.Pause.WasPressed)
        {
            Destroy(_screen);
            // The pause menu, or the controls page opened from it.
            foreach (MenuSelector menu in GetComponentsInChildren<MenuSelector>())
            {
                menu.HideFromView();
            }
            _gameplayManager.GamePause(false);
        }
    }
}
