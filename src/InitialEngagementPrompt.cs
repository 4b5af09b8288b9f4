using UnityEngine;
using InControl;

public class InitialEngagementPrompt : MonoBehaviour
{
    public enum InitialEngagementState
    {
        WaitingForButton = 0,
        WaitingForSignIn,
        SignedIn
    };

    public TitleManager _TitleManager;

    private InputDevice _activeController;
    private PlatformUser _activeUser;
    private InitialEngagementState _state;
    /// <summary>
    /// Static so it survives scene reloads. When false, a reloaded title scene skips the prompt.
    /// </summary>
    public static bool _firstLaunchOrRelaunch = true; // first launch or returning from launch
    /// <summary>
    /// Forces sign-in even if the pressed controller already belongs to a user.
    /// </summary>
    public static bool _userSwitch = false;

    public static void SwitchProfile()
    {
        _firstLaunchOrRelaunch = true;
        _userSwitch = true;
        AssetBundleUtil.LoadScene("Scenes/Title");
    }


    public static void OnUserSignedOut()
    {
        Debug.Log("InitialEngagement::SignedOut.");
        _firstLaunchOrRelaunch = true;
    }

    void Start()
    {
        // Start does not disable the prompt on first launch or after sign-out or a profile switch.
        if (!_firstLaunchOrRelaunch)
        {
            gameObject.SetActive(false);
        }

    }

    void Update()
    {
       switch (_state)
        {
            case InitialEngagementState.WaitingForButton:
                if(CheckButtonPress(out _activeController))
                {
                    // find the user associated with the pressed controller
                    _activeUser = PlatformUserManager.FindUserByController(_activeController);
                    // On a profile switch a known user is still sent to the sign-in path.
                    if (_activeUser != null && !_userSwitch)
                    {
                        // This user will be automatically logged in on NX, Steam because they're already logged into the platform
                        _firstLaunchOrRelaunch = false;
                        Start_SignedIn();
                    }
                    else
                    {

                        // The platform signs a user in and answers through
                        // OnSignInCompleteDelegate.
                        Start_WaitingForSignIn();
                    }
                }
                break;
            // Sign-in completion arrives through OnSignInCompleteDelegate, not by polling here.
            case InitialEngagementState.WaitingForSignIn:
                break;
            case InitialEngagementState.SignedIn:
                _firstLaunchOrRelaunch = false;
                break;
        }
    }

    private void Start_WaitingForButton()
    {
        _state = InitialEngagementState.WaitingForButton;
    }

    private void Start_WaitingForSignIn()
    {
        _state = InitialEngagementState.WaitingForSignIn;
        PlatformUserManager.SignIn(OnSignInCompleteDelegate);
    }

    private void Start_SignedIn()
    {
        _state = InitialEngagementState.SignedIn;
        _firstLaunchOrRelaunch = false;
        ExitInitialEngagementPrompt();
    }

    /// <summary>
    /// An unknown userID sends the prompt back to waiting for a button press.
    /// </summary>
    private void OnSignInCompleteDelegate(int resultType, int userID)
    {
        _activeUser = PlatformUserManager.FindUserById(userID);
        if (_activeUser != null)
        {
            Start_SignedIn();
        }
        else
        {
            Start_WaitingForButton();
        }
    }

    private void ExitInitialEngagementPrompt()
    {
        // The user and device must be registered before the title load starts, because later
        // scenes read them.
        PlatformUserManager.SetUserAndInputDevice(_activeUser, _activeController);

        _TitleManager.StartLoad();
     
        // Only disable this object because disabling the parent would block the next states
        gameObject.SetActive(false);

        _userSwitch = false;
    }

    // During IEP, or syscalls this API is used. Called from InitialEngagementPrompt.cs
    static private bool CheckButtonPress(out InputDevice activeInputDevice)
    {
        activeInputDevice = null;
        for (int i = 0; i < InputManager.Devices.Count; ++i)
        {
            InputDevice inputDevice = InputManager.Devices[i];
            // Each device is checked against every InControl control type; the first pressed
            // control wins.
            foreach (InputControlType controlType in System.Enum.GetValues(typeof(InputControlType)))
            {
                InputControl control = inputDevice.GetControl(controlType);
                if (control.IsPressed)
                {
                    activeInputDevice = inputDevice;
                    return true;
                }
            }
        }

        // Fallback to the predefined keyCodes if we don't manage to find a button in InControl 
        if (Input.anyKey)
        {
            activeInputDevice = InputManager.ActiveDevice;
            return true;
        }

        return false;
    }


    // Get InputDevice by corresponding xbox id. If it doesn't find one (e.g. because the device is not attached), returns null.
    static public InputDevice FindInControlInputDeviceFromXboxControllerID(ulong controllerID)
    {

        foreach (InputDevice inputDevice in InputManager.Devices)
        {
            XboxOneInputDevice xboxInputDevice = inputDevice as XboxOneInputDevice;
            if (xboxInputDevice != null)
            {
                // Only Xbox One devices match; other device types are skipped.
                if (xboxInputDevice.ControllerId == controllerID)
                {
                    return inputDevice;
                }
            }

        }

        return null;
    }
}
