// Stand-in for the engine's rendering and audio components; they keep the values set on them (UnityEngine).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // Blank: holds a size only.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // Pivot is given normalised (0..1) and kept in pixels, as the engine does.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };

        internal static Sprite Blank() => Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f), 1);

        public Bounds bounds
        {
            get
            {
                var size = new Vector2(rect.width, rect.height) / pixelsPerUnit;
                return new Bounds(size / 2 - pivot / pixelsPerUnit, size);
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // Seen by an enabled camera: the bounds meet its view.
        public bool isVisible
        {
            get
            {
                // Worked out from the cameras' current views on each read; Unity reports whether
                // any camera rendered it last frame.
                if (!enabled || !_gameObject.activeInHierarchy) return false;
                Bounds b = bounds;
                foreach (Camera cam in Object.FindObjectsOfType<Camera>())
                {
                    if (!cam.enabled) continue;
                    Vector3 lo = cam.ViewportToWorldPoint(Vector3.zero), hi = cam.ViewportToWorldPoint(Vector3.one);
                    if (b.max.x >= lo.x && b.min.x <= hi.x && b.max.y >= lo.y && b.min.y <= hi.y) return true;
                }
                return false;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        Vector2? _size;

        // Drawn size in local units: the sprite's unless set.
        public Vector2 size
        {
            get => _size ?? (sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero);
            set => _size = value;
        }

        public override Bounds bounds
        {
            get
            {
                // Rotation is ignored here, while Unity's bounds enclose the rotated sprite.
                if (sprite == null) return base.bounds;
                Bounds local = sprite.bounds;
                Vector3 s = transform.lossyScale;
                Vector3 size = new Vector3(local.size.x * Mathf.Abs(s.x), local.size.y * Mathf.Abs(s.y), 0);
                return new Bounds(transform.TransformPoint(local.center), size);
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Empty body: no trail points are kept, while Unity's Clear removes them all.
        /// </summary>
        public void Clear() { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        /// <summary>
        /// Fixed here; Unity's aspect follows the screen or target and can be set.
        /// </summary>
        public float aspect => 16f / 9f;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in World.Objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        // Orthographic, camera not rotated.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }
    }

    public enum LightType { Spot, Directional, Point, Area }

    public class Light : Behaviour
    {
        public LightType type { get; } = LightType.Point;
        public float intensity { get; set; } = 1;
    }

    public class ParticleSystem : Component
    {
        bool _playing;

        public bool isPlaying => _playing;
        public bool isStopped => !_playing;
        public void Play() => _playing = true;
        public void Stop() => _playing = false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _parameters = new Dictionary<string, bool>();

        // A trigger stays set: no state machine consumes it.
        public void SetTrigger(string name) => _parameters[name] = true;
        public void SetBool(string name, bool value) => _parameters[name] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out bool v) && v;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        bool _playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { private get; set; }
        public bool isPlaying => _playing;
        /// <summary>
        /// Stays true until Stop, while Unity's turns false when a non-looping clip ends.
        /// </summary>
        public void Play() => _playing = clip != null;
        public void Stop() => _playing = false;
        /// <summary>
        /// Empty body: nothing plays, while Unity plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }
}
