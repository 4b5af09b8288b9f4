// Stand-in for Steamworks.NET's SteamAPI, SteamUser and SteamFriends: the call-result queue and the signed-in user.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        private const ulong FirstSteamId = 76561197960265729;

        private static readonly List<KeyValuePair<ulong, object>> _pending = new List<KeyValuePair<ulong, object>>();
        private static readonly Dictionary<ulong, CallResult> _listeners = new Dictionary<ulong, CallResult>();
        private static readonly List<string> _userNames = new List<string>();
        private static ulong _lastCall;

        static SteamAPI()
        {
            EngineHost.OnReset += Clear;
            Clear();
        }

        internal static CSteamID User { get; private set; }

        /// <summary>
        /// Reports success every time here, while Steamworks.NET's Init returns false when the
        /// Steam client is not running or the API fails to start.
        /// </summary>
        public static bool Init() => true;

        // Drops results not yet delivered; the boards and users stay.
        public static void Shutdown()
        {
            _pending.Clear();
            _listeners.Clear();
        }

        // Delivers the results of calls made before this run; calls made by the callbacks wait for the next run.
        public static void RunCallbacks()
        {
            var due = _pending.ToArray();
            _pending.Clear();
            foreach (var (call, result) in due)
            {
                if (_listeners.Remove(call, out var listener))
                {
                    listener.Deliver(result);
                }
            }
        }

        // Stand-in only: signs the named user in; each name keeps its own CSteamID.
        public static CSteamID SignInUser(string name)
        {
            if (!_userNames.Contains(name))
            {
                _userNames.Add(name);
            }
            User = new CSteamID(FirstSteamId + (ulong)_userNames.IndexOf(name));
            return User;
        }

        internal static string NameOf(CSteamID user)
        {
            ulong index = user.m_SteamID - FirstSteamId;
            return index < (ulong)_userNames.Count ? _userNames[(int)index] : string.Empty;
        }

        internal static SteamAPICall_t Post(object result)
        {
            _pending.Add(new KeyValuePair<ulong, object>(++_lastCall, result));
            return new SteamAPICall_t(_lastCall);
        }

        internal static void Listen(SteamAPICall_t call, CallResult listener)
        {
            _listeners[call.m_SteamAPICall] = listener;
        }

        internal static void Forget(SteamAPICall_t call, CallResult listener)
        {
            if (_listeners.TryGetValue(call.m_SteamAPICall, out var current) && current == listener)
            {
                _listeners.Remove(call.m_SteamAPICall);
            }
        }

        private static void Clear()
        {
            Shutdown();
            _userNames.Clear();
            SignInUser("Player");
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() => SteamAPI.User;
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => SteamAPI.NameOf(SteamAPI.User);

        public static string GetFriendPersonaName(CSteamID steamIDFriend) => SteamAPI.NameOf(steamIDFriend);
    }
}
