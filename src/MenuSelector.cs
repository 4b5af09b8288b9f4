/*
 * Each panel starts off-screen and builds its own input bindings. SwapMenuTo and Back move between
 * panels by sliding one off and the other on, and the panel swapped to remembers the one it came
 * from, so repeated Backs retrace a chain of menus. Update runs at most one action per frame, and
 * a focus change reaches the handler as OptionDefocus for the old option, then OptionFocus for the
 * new one. Each run, left or right saves the player's settings at once.
 */
using System;
using DG.Tweening;
using HSGlobals;
using InControl;
using UnityEngine;

// A menu panel: owns its OptionAction children, moves the focus along their links and sends the
// focused option's OptionRun/Left/Right/Focus/Defocus to the panel's options handler. A link naming
// the option itself, or no option of this panel, is no link; left and right without a link go to
// the handler. Hidden (inactive) options are passed over. Only the menu in view takes input.
public class MenuSelector : MonoBehaviour
{
    private const float SlideTime = 0.4f;
    /// <summary>
    /// Extra distance past the camera's left half-width: a 640-wide view puts a hidden panel at
    /// -320 - 1000 = -1320.
    /// </summary>
    private const float OffScreenX = -1000.0f;

    public MenuType MenuType;
    /// <summary>
    /// Local y for every slide, on-screen and off, so a panel only moves horizontally.
    /// </summary>
    public float YPosition;

    private MenuActions _actions;
    /// <summary>
    /// Receives Run, Left and Right; it is kept while the panel is hidden, so returning to the
    /// panel restores the focus.
    /// </summary>
    private OptionAction _focused;
    /// <summary>
    /// Set by SwapMenuTo on the panel being shown and cleared by Back; SelectToView neither sets
    /// nor clears it, and without it Back does nothing.
    /// </summary>
    private MenuSelector _previousMenu;
    private float _viewX;
    /// <summary>
    /// True only once a slide-in has finished and false from the start of a slide-out, so a moving
    /// panel takes no input.
    /// </summary>
    private bool _inView;
    /// <summary>
    /// First frame that accepts input after a slide-in. With animate false the slide ends in the
    /// frame of the press that opened the panel, and this keeps that press from also acting on the
    /// new panel.
    /// </summary>
    private int _inputFrame;
    private Tween _slide;

    private class MenuActions : PlayerActionSet
    {
        public PlayerAction Up, Down, Left, Right, AltUp, AltDown, Run, Back;

        public MenuActions()
        {
            Up = Bind("Up", new[] { Key.UpArrow, Key.W }, InputControlType.DPadUp, InputControlType.LeftStickUp);
            Down = Bind("Down", new[] { Key.DownArrow, Key.S }, InputControlType.DPadDown, InputControlType.LeftStickDown);
            Left = Bind("Left", new[] { Key.LeftArrow, Key.A }, InputControlType.DPadLeft, InputControlType.LeftStickLeft);
            Right = Bind("Right", new[] { Key.RightArrow, Key.D }, InputControlType.DPadRight, InputControlType.LeftStickRight);
            AltUp = Bind("AltUp", new Key[0], InputControlType.LeftBumper);
            AltDown = Bind("AltDown", new Key[0], InputControlType.RightBumper);
            Run = Bind("Run", new[] { Key.Return, Key.Space, Key.M }, GameGlobals.RemappedAction1);
            Back = Bind("Back", new[] { Key.Escape, Key.Backspace }, GameGlobals.RemappedAction2);
        }

        /// <summary>
        /// Adds every listed key and control as a default binding of one new action; the bumper
        /// actions pass an empty key array and so get no keyboard keys.
        /// </summary>
        private PlayerAction Bind(string name, Key[] keys, params InputControlType[] controls)
        {
            PlayerAction action = CreatePlayerAction(name);
            foreach (Key key in keys)
            {
                action.AddDefaultBinding(key);
            }
            foreach (InputControlType control in controls)
            {
                action.AddDefaultBinding(control);
            }
            return action;
        }
    }

    // The panel's place in the scene is where it shows; it waits off-screen until selected.
    void Awake()
    {
        _viewX = transform.localPosition.x;
        Slide(OffScreen(), false, () => { });
    }

    void Start()
    {
        _actions = new MenuActions();
    }

    // Input waits while a scene fade runs; a panel without options (the controls page) only goes back.
    void Update()
    {
        // Refreshed before any early return, so the bindings follow whichever device became active
        // even while the panel is hidden.
        _actions.Device = PlatformUserManager.GetActiveInputDevice();
        if (!_inView || Time.frameCount < _inputFrame || GameGlobals.IsSystemPromptDisplayed || SceneFader.Instance.Fading())
        {
            return;
        }
        if (_actions.Back.WasPressed)
        {
            Back();
            return;
        }
        // Picks the first visible option when nothing is focused yet or the focused one has been
        // hidden.
        if (_focused == null || !_focused.gameObject.activeSelf)
        {
            Focus(FirstOption());
        }
        if (_focused == null)
        {
            return;
        }

        // The else-if chain runs one action per frame, in this priority.
        if (_actions.Run.WasPressed)
        {
            Change("OptionRun");
        }
        else if (_actions.Up.WasPressed)
        {
            Move(o => o.PreviousOption);
        }
        else if (_actions.Down.WasPressed)
        {
            Move(o => o.NextOption);
        }
        else if (_actions.AltUp.WasPressed)
        {
            Move(o => o.AltPreviousOption);
        }
        else if (_actions.AltDown.WasPressed)
        {
            Move(o => o.AltNextOption);
        }
        else if (_actions.Left.WasPressed && !Move(o => o.LeftOption))
        {
            Change("OptionLeft");
        }
        else if (_actions.Right.WasPressed && !Move(o => o.RightOption))
        {
            Change("OptionRight");
        }
    }

    public void SelectToView()
    {
        SlideOn(true);
    }

    public void HideFromView()
    {
        SlideOff(true);
    }

    public void SwapMenuTo(string menuObjectName, bool animate)
    {
        GameObject menuObject = GameObject.Find(menuObjectName);
        MenuSelector next = menuObject != null ? menuObject.GetComponent<MenuSelector>() : null;
        if (next == null)
        {
            Debug.Log("Menu not found: " + menuObjectName);
            return;
        }
        next._previousMenu = this;
        SlideOff(animate);
        next.SlideOn(animate);
    }

    public GameObject FindOption(GameGlobals.MenuOptionType optionType)
    {
        OptionAction option = Option(optionType);
        return option != null ? option.gameObject : null;
    }

    // Back returns to the menu this one was swapped from.
    private void Back()
    {
        if (_previousMenu == null)
        {
            return;
        }

        GameObject title = GameObject.Find(GameGlobals.GameObjectTags.HyperSentinelTitle);
        TitleLoader titleLoader = title != null ? title.GetComponent<TitleLoader>() : null;
        if (titleLoader != null)
        {
            titleLoader.FadeToCaption(string.Empty);
        }

        // Copied because the link is cleared before sliding; the previous panel keeps its own
        // link, so a further Back continues down the chain.
        MenuSelector previous = _previousMenu;
        _previousMenu = null;
        SlideOff(true);
        previous.SlideOn(true);
    }

    private void SlideOn(bool animate)
    {
        Debug.Log("Menu: " + name);
        Slide(_viewX, animate, () =>
        {
            _inView = true;
            _inputFrame = Time.frameCount + 1;
        });
        // Focus is set at once, though input waits for the slide to end. _focused is nulled first
        // so Focus sends no second OptionDefocus for an option SlideOff already defocused.
        OptionAction focus = _focused != null && _focused.gameObject.activeSelf ? _focused : FirstOption();
        _focused = null;
        Focus(focus);
    }

    private void SlideOff(bool animate)
    {
        _inView = false;
        if (_focused != null)
        {
            Send("OptionDefocus", _focused.OptionType);
        }
        Slide(OffScreen(), animate, () => { });
    }

    private static float OffScreen()
    {
        return -(CameraHelper.SceneCameraBounds.size.x * 0.5f) + OffScreenX;
    }

    // Runs on unscaled time, so menus also slide while the game is paused.
    private void Slide(float x, bool animate, TweenCallback done)
    {
        // Stops a slide still running so two tweens never move the panel together.
        if (_slide != null && _slide.IsActive())
        {
            _slide.Kill();
        }
        var to = new Vector3(x, YPosition, transform.localPosition.z);
        if (!animate)
        {
            transform.localPosition = to;
            done();
            return;
        }
        _slide = transform.DOLocalMove(to, SlideTime).SetUpdate(true).OnComplete(done);
    }

    // Follows the link past hidden options; false when there is no option to move to.
    private bool Move(Func<OptionAction, GameGlobals.MenuOptionType> link)
    {
        OptionAction next = _focused;
        // Only the count is used: it caps the walk, so a ring of hidden options ends instead of
        // looping forever.
        OptionAction[] options = GetComponentsInChildren<OptionAction>(true);
        for (int i = 0; i < options.Length; i++)
        {
            next = Option(link(next));
            // A link to no option of this panel, or back to the focused one, ends the walk: A to
            // hidden B and B back to A gives false, while A to hidden B and B to visible C focuses
            // C.
            if (next == null || next == _focused)
            {
                return false;
            }
            if (next.gameObject.activeSelf)
            {
                Focus(next);
                return true;
            }
        }
        return false;
    }

    private void Focus(OptionAction option)
    {
        // Ignoring null makes Focus(FirstOption()) do nothing when every option is hidden.
        if (option == null)
        {
            return;
        }
        if (_focused != null)
        {
            Send("OptionDefocus", _focused.OptionType);
        }
        _focused = option;
        Debug.Log(name + " focus: " + option.OptionType);
        Send("OptionFocus", option.OptionType);
    }

    private OptionAction Option(GameGlobals.MenuOptionType optionType)
    {
        // Includes inactive children; of two options with one type, the first in hierarchy order
        // wins.
        foreach (OptionAction option in GetComponentsInChildren<OptionAction>(true))
        {
            if (option.OptionType == optionType)
            {
                return option;
            }
        }
        return null;
    }

    private OptionAction FirstOption()
    {
        foreach (OptionAction option in GetComponentsInChildren<OptionAction>(true))
        {
            if (option.gameObject.activeSelf)
            {
                return option;
            }
        }
        return null;
    }

    // Runs the focused option's action and saves at once whatever it changed.
    private void Change(string method)
    {
        // Sent before saving so the save holds what the handler changed.
        Send(method, _focused.OptionType);
        PlayerSettingManager.Instance.Save(GameGlobals.PlayerNumber);
    }

    private void Send(string method, GameGlobals.MenuOptionType optionType)
    {
        // SendMessage reaches every MonoBehaviour on this GameObject with that method;
        // DontRequireReceiver keeps a missing handler from logging an error.
        SendMessage(method, optionType, SendMessageOptions.DontRequireReceiver);
    }
}
