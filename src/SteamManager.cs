using Steamworks;
using UnityEngine;

// Keeps the Steam API running: initialises it once, on a kept object, and runs its callbacks every
// frame, without which no leaderboard CallResult fires.
public class SteamManager : MonoBehaviour
{
    private static SteamManager _instance;
    private bool _initialized;

    // The first caller creates the manager; a reset world gets a new one on the next call.
    public static bool Initialized
    {
        get
        {
            if (_instance == null)
            {
                GameObject managerObject = new GameObject("SteamManager");
                DontDestroyOnLoad(managerObject);
                _instance = managerObject.AddComponent<SteamManager>();
            }
            return _instance._initialized;
        }
    }

    void Awake()
    {
        _initialized = SteamAPI.Init();
        if (!_initialized)
        {
            Debug.LogError("SteamAPI.Init failed");
        }
    }

    void Update()
    {
        if (_initialized)
        {
            SteamAPI.RunCallbacks();
        }
    }
}
