using UnityEngine;
using InControl;
using HSGlobals;
using HyperSentinel.Localization;

/// <summary>
/// The pause screen: "paused" over a small menu of resume and controls. The pause button or the
/// resume option unpauses; controls brings the controls menu into view when the level has one.
/// </summary>
[RequireComponent(typeof(Camera))]
public class PauseHandler : MonoBehaviour
{
    public Color TextColour = ColourHelper.WhiteColour;
    public Color SelectedColour = ColourHelper.YellowColour;

    private GameplayManager _gameplayManager;
    private PauseActions _actions;
    private GameObject _screen;
    private GameObject[] _options;
    private int _selected;
    private int _shownFrame;

    void Awake()
    {
        GameObject game = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
        if (game != null)
        {
            _gameplayManager = game.GetComponent<GameplayManager>();
        }
    }

    void Start()
    {
        _actions = new PauseActions();
    }

    public void Run()
    {
        if (_screen != null)
        {
            return;
        }

        _screen = new GameObject("PauseScreen");
        _screen.transform.parent = transform;
        _screen.transform.localPosition = Vector3.zero;
        AddText("paused", 20f, 2f, TextColour);
        _options = new GameObject[]
        {
            AddText("resume", -10f, 1f, TextColour),
            AddText(LocalizationManager.Instance.Value("controls"), -25f, 1f, TextColour)
        };
        Select(0);
        // The press that paused must not also unpause.
        _shownFrame = Time.frameCount;
    }

    // Runs while time is stopped: Update keeps going at time scale 0.
    void Update()
    {
        if (_screen == null)
        {
            return;
        }

        if (!_gameplayManager.IsPaused)
        {
            Hide();
            return;
        }

        if (Time.frameCount == _shownFrame)
        {
            return;
        }

        _actions.Device = PlatformUserManager.GetActiveInputDevice();
        if (_actions.Pause.WasPressed)
        {
            Resume();
        }
        else if (_actions.Up.WasPressed || _actions.Down.WasPressed)
        {
            Select(1 - _selected);
        }
        else if (_actions.Select.WasPressed)
        {
            if (_selected == 0)
            {
                Resume();
            }
            else
            {
                OpenControls();
            }
        }
    }

    private void Resume()
    {
        Hide();
        _gameplayManager.GamePause(false);
    }

    private void Hide()
    {
        Destroy(_screen);
        _screen = null;
    }

    private void OpenControls()
    {
        GameObject menuControls = GameObject.Find("MenuControls");
        if (menuControls != null)
        {
            menuControls.GetComponent<MenuSelector>().SelectToView();
        }
    }

    private void Select(int index)
    {
        _selected = index;
        for (int i = 0; i < _options.Length; i++)
        {
            Charset.ColourCharSetSprite(_options[i], i == index ? SelectedColour : TextColour);
        }
    }

    private GameObject AddText(string text, float y, float scale, Color colour)
    {
        Rect rect;
        GameObject textObject = Charset.Instance.GetStringAsSprite(text, out rect, GameGlobals.SortingLayers.HUDElement, GameGlobals.GameLayers.HUD);
        Charset.ColourCharSetSprite(textObject, colour);
        textObject.layer = GameGlobals.GameLayers.HUD;
        textObject.transform.parent = _screen.transform;
        textObject.transform.localPosition = new Vector3(0f, y, 1f);
        textObject.transform.localScale = new Vector3(scale, scale, scale);
        return textObject;
    }

    private class PauseActions : PlayerActionSet
    {
        public PlayerAction Pause;
        public PlayerAction Up;
        public PlayerAction Down;
        public PlayerAction Select;

        public PauseActions()
        {
            // The same pause bindings as SentinelInput.
            Pause = CreatePlayerAction("Pause");
            Pause.AddDefaultBinding(Key.P);
            Pause.AddDefaultBinding(Key.H);
            Pause.AddDefaultBinding(InputControlType.Command);
            Pause.AddDefaultBinding(InputControlType.Menu);

            Up = CreatePlayerAction("Up");
            Up.AddDefaultBinding(Key.UpArrow);
            Up.AddDefaultBinding(Key.W);
            Up.AddDefaultBinding(InputControlType.DPadUp);
            Up.AddDefaultBinding(InputControlType.LeftStickUp);

            Down = CreatePlayerAction("Down");
            Down.AddDefaultBinding(Key.DownArrow);
            Down.AddDefaultBinding(Key.S);
            Down.AddDefaultBinding(InputControlType.DPadDown);
            Down.AddDefaultBinding(InputControlType.LeftStickDown);

            Select = CreatePlayerAction("Select");
            Select.AddDefaultBinding(Key.Return);
            Select.AddDefaultBinding(Key.Space);
            Select.AddDefaultBinding(GameGlobals.RemappedAction1);
        }
    }
}
