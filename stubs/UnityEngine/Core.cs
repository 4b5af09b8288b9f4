// Stand-in for the engine's Time, Debug, Application, Input, LayerMask and inspector attributes (UnityEngine).
using System;
using System.IO;

namespace UnityEngine
{
    // The clock advances only as the host steps frames; FixedUpdate runs once a frame on deltaTime.
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        public static float fixedTime => time;
        public static float fixedDeltaTime => deltaTime;
        public static float smoothDeltaTime => deltaTime;
        /// <summary>
        /// Follows the stepped unscaled clock here, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        static void Write(string text) => EngineHost.Log?.Invoke(text);

        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        /// <summary>
        /// Warnings and errors go to the host log as prefixed text here, not as separate Unity log
        /// types.
        /// </summary>
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception e) => Write("Exception: " + e);
    }

    public static class Application
    {
        static string _dataPath;

        public static string persistentDataPath
        {
            // Settable here and taken from GAME_DATA_DIR or a temp folder, while Unity's is
            // read-only.
            get => _dataPath ??= Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string d && d != ""
                ? d : Path.Combine(Path.GetTempPath(), "game-data");
            set => _dataPath = value;
        }


        public static void Quit()
        {
            // Only logs and sets the flag that stops EngineHost.Step, so the process keeps
            // running.
            EngineHost.Log?.Invoke("Application.Quit");
            EngineHost.QuitRequested = true;
        }

        public static void OpenURL(string url) => EngineHost.Log?.Invoke("OpenURL: " + url);
    }

    // Key state comes from the host; each frame compares it with the last frame's. No mouse is pressed.
    public static class Input
    {
        static bool _anyKey, _anyKeyNow, _anyKeyLast;

        public static bool touchSupported => false;
        public static int touchCount => 0;
        public static bool anyKey => _anyKeyNow;
        public static bool anyKeyDown => _anyKeyNow && !_anyKeyLast;
        public static bool GetMouseButtonDown(int button) => false;

        public static void SetAnyKey(bool down) => _anyKey = down;

        internal static void NextFrame()
        {
            _anyKeyLast = _anyKeyNow;
            _anyKeyNow = _anyKey;
        }

        internal static void Reset()
        {
            _anyKey = _anyKeyNow = _anyKeyLast = false;
        }
    }

    public struct LayerMask
    {
        // The engine's built-in layers; other names get the next free layer from 8 on.
        static readonly System.Collections.Generic.List<string> _names = new System.Collections.Generic.List<string>
            { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>
        /// A name with no layer gets a new one here, where Unity returns -1.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            int i = _names.IndexOf(name);
            if (i >= 0) return i;
            _names.Add(name);
            return _names.Count - 1;
        }

        public static int GetMask(params string[] names)
        {
            int mask = 0;
            foreach (string n in names) mask |= 1 << NameToLayer(n);
            return mask;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type[] _types;
        public RequireComponent(Type type) { _types = new[] { type }; }
    }
}
