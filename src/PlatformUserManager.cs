using System;
using InControl;

// Stand-in for the platform's sign-in: one local user, signed in at once when asked.
public static class PlatformUserManager
{
    private static readonly PlatformUser _localUser = new PlatformUser(1, Environment.UserName);
    private static PlatformUser _activeUser;
    private static InputDevice _activeDevice;

    static PlatformUserManager()
    {
        UnityEngine.EngineHost.OnReset += () => SetUserAndInputDevice(null, null);
    }

    // Null until a user has been chosen for play.
    public static PlatformUser GetActiveUser()
    {
        return _activeUser;
    }

    public static PlatformUser FindUserByController(InputDevice device)
    {
        return _localUser;
    }

    public static PlatformUser FindUserById(int id)
    {
        return id == _localUser.Id ? _localUser : null;
    }

    // Calls back with (result, user id); result 0 is success.
    public static void SignIn(Action<int, int> onComplete)
    {
        onComplete(0, _localUser.Id);
    }

    public static void SetUserAndInputDevice(PlatformUser user, InputDevice device)
    {
        _activeUser = user;
        _activeDevice = device;
    }

    public static InputDevice GetActiveInputDevice()
    {
        return _activeDevice ?? InputManager.ActiveDevice;
    }
}
