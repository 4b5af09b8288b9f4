// Stand-in for the engine's PlayerPrefs and Resources (UnityEngine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    // Kept as "key<TAB>type<TAB>value" lines in <persistentDataPath>/playerprefs.txt.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return _values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] p = line.Split('\t', 3);
                    if (p.Length < 3) continue;
                    string v = p[2].Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
                    _values[p[0]] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
                return _values;
            }
        }

        internal static void ClearCache() => _values = null;

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values)
            {
                string type = pair.Value is int ? "i" : "s";
                string v = Convert.ToString(pair.Value, CultureInfo.InvariantCulture).Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t");
                lines.Add(pair.Key + "\t" + type + "\t" + v);
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

        // Stand-in only: the host's prefab for a path. It is taken out of the scene; its clones are active.
        public static void Register(string path, GameObject prefab)
        {
            World.MakeAsset(prefab);
            _prefabs[path] = prefab;
        }

        internal static void Clear()
        {
            foreach (GameObject go in _prefabs.Values)
                foreach (GameObject g in World.Subtree(go)) World.MarkDestroyed(g);
            _prefabs.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            path = path.Replace('\\', '/');
            if (typeof(T) == typeof(TextAsset))
            {
                // Only .txt files beside the program are read, while Unity also loads .json,
                // .bytes and other text extensions.
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) : null;
            }
            if (typeof(T) == typeof(GameObject))
            {
                if (_prefabs.TryGetValue(path, out GameObject prefab) && prefab != null) return (T)(Object)prefab;
                // Unlike Unity, which gives null for a missing asset, an unregistered path gives a
                // new empty, inactive object that is kept out of the scene.
                var blank = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                blank._activeSelf = false;
                World.MakeAsset(blank);
                return (T)(Object)blank;
            }
            // Any path gives a blank sprite here, where Unity gives null when there is none.
            if (typeof(T) == typeof(Sprite)) return (T)(Object)Sprite.Blank();
            if (typeof(T) == typeof(Texture2D)) return (T)(Object)new Texture2D(64, 64);
            return null;
        }
    }
}
