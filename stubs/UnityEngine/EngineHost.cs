// Stand-in-only entry point of the engine stand-in: runs frames, loads scenes, resets the world (UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static string _pendingScene;

        public static event Action OnReset;
        public static event Action FrameStarted;
        public static Action<string> Log = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }

        // Destroys every object (kept ones too, without callbacks) and clears time, scenes and saved-settings cache.
        public static void Reset()
        {
            foreach (GameObject go in World.Objects) World.MarkDestroyed(go);
            World.Clear();
            Resources.Clear();
            _scenes.Clear();
            _pendingScene = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.ClearCache();
            Physics2D.Clear();
            OnReset?.Invoke();
        }

        public static void RegisterScene(string name, Action build) => _scenes[SceneName(name)] = build;

        static string SceneName(string name) => name.StartsWith("Scenes/") ? name.Substring(7) : name;

        internal static void RequestScene(string name) => _pendingScene = name;

        // Objects the builder creates get Awake/OnEnable once it has finished, as if loaded with the scene.
        public static void LoadScene(string name)
        {
            name = SceneName(name);
            if (!_scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in World.Objects.ToArray())
                if (go._transform._parent == null && !go._kept) World.DestroyNow(go);
            Log?.Invoke("Scene loaded: " + name);
            World.Building = true;
            try
            {
                build();
            }
            finally
            {
                World.Building = false;
            }
            World.WakeAll();
        }

        public static void Step(int frames = 1, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Frame(deltaTime);
        }

        static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.NextFrame();
            FrameStarted?.Invoke();
            World.RunStarts();
            // FixedUpdate runs exactly once per frame with a positive delta, using that frame's
            // delta. Unity instead runs it zero or more times per frame at a fixed timestep.
            if (Time.deltaTime > 0)
            {
                World.CallAll("FixedUpdate");
                Physics2D.Step(Time.deltaTime);
                World.RunStarts();
            }
            World.CallAll("Update");
            World.RunCoroutines(false);
            World.CallAll("LateUpdate");
            World.RunCoroutines(true);
            World.RunDestroys();
            if (_pendingScene == null) return;
            string scene = _pendingScene;
            _pendingScene = null;
            LoadScene(scene);
        }
    }
}
