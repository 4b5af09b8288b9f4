// Stand-in for DOTween's settings and shortcut extensions (DG.Tweening): chained options and the DO* tweens on engine components.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t._ease = ease;
            return t;
        }

        // -1 loops forever; 0 means once, as in the real library.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t._loops = loops == 0 ? 1 : Math.Max(loops, -1);
            t._loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t._id = id;
            return t;
        }

        // The tween is killed once the linked object is destroyed.
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween
        {
            t._link = gameObject;
            return t;
        }

        // True runs the tween on unscaled time.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t._ignoreTimeScale = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onComplete = action;
            return t;
        }

        // Tweens start playing on creation and nothing pauses them, so Play has nothing to start.
        public static T Play<T>(this T t) where T : Tween => t;

        // Path tweens: closePath returns to the start point at the end.
        public static Tweener SetOptions(this Tweener t, bool closePath)
        {
            t._closePath = closePath;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            Tw(t, duration, () =>
            {
                Vector3 s = t.position;
                return e => t.position = s + (endValue - s) * e;
            });

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            Tw(t, duration, () =>
            {
                float s = t.position.x;
                return e => { Vector3 p = t.position; p.x = L(s, endValue, e); t.position = p; };
            });

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            Tw(t, duration, () =>
            {
                float s = t.position.y;
                return e => { Vector3 p = t.position; p.y = L(s, endValue, e); t.position = p; };
            });

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            Tw(t, duration, () =>
            {
                Vector3 s = t.localPosition;
                return e => t.localPosition = s + (endValue - s) * e;
            });

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            Tw(t, duration, () =>
            {
                float s = t.localPosition.y;
                return e => { Vector3 p = t.localPosition; p.y = L(s, endValue, e); t.localPosition = p; };
            });

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Tw(t, duration, () =>
            {
                Vector3 s = t.localScale;
                return e => t.localScale = s + (endValue - s) * e;
            });

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            Tw(t, duration, () =>
            {
                float s = t.localScale.x;
                return e => { Vector3 v = t.localScale; v.x = L(s, endValue, e); t.localScale = v; };
            });

        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            Tw(t, duration, () =>
            {
                float s = t.localScale.y;
                return e => { Vector3 v = t.localScale; v.y = L(s, endValue, e); t.localScale = v; };
            });

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, false, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, true, endValue, duration, mode);

        // Blendable tweens add their change since the last frame, so several can move one object.
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration) =>
            MoveBy(t, false, byValue, duration);

        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration) =>
            MoveBy(t, true, byValue, duration);

        /// <summary>
        /// Both blendable rotations drop the mode argument, so they always turn by Euler steps
        /// whatever mode is given, while DOTween passes the mode on to the tween's options.
        /// </summary>
        public static Tweener DOBlendableRotateBy(this Transform t, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast) =>
            RotateBy(t, false, byValue, duration);

        public static Tweener DOBlendableLocalRotateBy(this Transform t, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast) =>
            RotateBy(t, true, byValue, duration);

        // A float strength shakes x and y only, as in the real library.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            Shake(t, duration, strength, vibrato, randomness, fadeOut, true, () => t.localPosition, v => t.localPosition = v);

        public static Tweener DOShakePosition(this Camera c, float duration, float strength = 3f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true) =>
            Shake(c, duration, strength, vibrato, randomness, fadeOut, true,
                () => c.transform.localPosition, v => c.transform.localPosition = v);

        public static Tweener DOShakeRotation(this Camera c, float duration, float strength = 90f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true) =>
            Shake(c, duration, strength, vibrato, randomness, fadeOut, false,
                () => c.transform.localEulerAngles, v => c.transform.localRotation = Quaternion.Euler(v));

        // The path starts at the current position; pathMode only matters for look-ahead, never used here.
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            Path(t, false, path, duration, pathType, resolution);

        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            Path(t, true, path, duration, pathType, resolution);

        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration) =>
            Tw(c, duration, () =>
            {
                float s = c.orthographicSize;
                return e => c.orthographicSize = L(s, endValue, e);
            });

        public static Tweener DOIntensity(this Light l, float endValue, float duration) =>
            Tw(l, duration, () =>
            {
                float s = l.intensity;
                return e => l.intensity = L(s, endValue, e);
            });

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            Tw(r, duration, () =>
            {
                float s = r.color.a;
                return e => { Color c = r.color; c.a = L(s, endValue, e); r.color = c; };
            });

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) =>
            Tw(r, duration, () =>
            {
                Color s = r.color;
                return e => r.color = s + (endValue - s) * e;
            });

        /// <summary>
        /// This returns nothing, while DOTween's DOKill returns the number of tweens it killed.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        static Tweener Tw(object target, float duration, Func<Action<float>> startup) =>
            DOTween.Add(new Tweener(target, duration, startup));

        static float L(float a, float b, float e) => a + (b - a) * e;

        // Fast takes the short way round each axis; LocalAxisAdd turns by endValue about the local axes.
        static Tweener Rotate(Transform t, bool local, Vector3 end, float duration, RotateMode mode) =>
            Tw(t, duration, () =>
            {
                Quaternion sq = local ? t.localRotation : t.rotation;
                Vector3 s = local ? t.localEulerAngles : t.eulerAngles;
                Vector3 change = end - s;
                if (mode == RotateMode.Fast)
                {
                    change = new Vector3(Wrap(change.x), Wrap(change.y), Wrap(change.z));
                }
                return e =>
                {
                    Quaternion q = mode == RotateMode.LocalAxisAdd ? sq * Quaternion.Euler(end * e) : Quaternion.Euler(s + change * e);
                    if (local)
                    {
                        t.localRotation = q;
                    }
                    else
                    {
                        t.rotation = q;
                    }
                };
            });

        static float Wrap(float a)
        {
            a %= 360f;
            return a > 180f ? a - 360f : a < -180f ? a + 360f : a;
        }

        static Tweener MoveBy(Transform t, bool local, Vector3 by, float duration) =>
            Tw(t, duration, () =>
            {
                Vector3 done = Vector3.zero;
                return e =>
                {
                    Vector3 step = by * e - done;
                    done = by * e;
                    if (local)
                    {
                        t.localPosition += step;
                    }
                    else
                    {
                        t.position += step;
                    }
                };
            });

        static Tweener RotateBy(Transform t, bool local, Vector3 by, float duration) =>
            Tw(t, duration, () =>
            {
                Vector3 done = Vector3.zero;
                return e =>
                {
                    Quaternion step = Quaternion.Euler(by * e) * Quaternion.Inverse(Quaternion.Euler(done));
                    done = by * e;
                    if (local)
                    {
                        t.localRotation = step * t.localRotation;
                    }
                    else
                    {
                        t.rotation = step * t.rotation;
                    }
                };
            });

        // About vibrato * duration random offsets, each roughly opposite the last, shrinking when
        // fadeOut is set, then back to the start value.
        static Tweener Shake(object target, float duration, float strength, int vibrato, float randomness, bool fadeOut,
            bool ignoreZ, Func<Vector3> get, Action<Vector3> set) =>
            Tw(target, duration, () =>
            {
                Vector3 s = get();
                int n = Math.Max(2, (int)(vibrato * duration));
                var offsets = new Vector3[n + 1];
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i < n; i++)
                {
                    float size = strength * (fadeOut ? 1f - (float)i / n : 1f);
                    angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                    float r = angle * MathF.PI / 180f;
                    float z = ignoreZ ? 0f : UnityEngine.Random.Range(-1f, 1f);
                    offsets[i] = new Vector3(MathF.Cos(r), MathF.Sin(r), z) * size;
                }
                return e =>
                {
                    float f = Math.Clamp(e, 0f, 1f) * n;
                    int i = Math.Min((int)f, n - 1);
                    set(s + offsets[i] + (offsets[i + 1] - offsets[i]) * (f - i));
                };
            }).SetEase(Ease.Linear);

        static Tweener Path(Transform t, bool local, Vector3[] path, float duration, PathType type, int resolution)
        {
            Tweener tween = null;
            tween = Tw(t, duration, () =>
            {
                var wps = new List<Vector3> { local ? t.localPosition : t.position };
                wps.AddRange(path);
                bool closed = tween._closePath && wps.Count > 1;
                if (closed)
                {
                    wps.Add(wps[0]);
                }
                // Sample the curve, then move along the samples at constant speed.
                int steps = type == PathType.CatmullRom ? Math.Max(1, resolution) : 1;
                int last = wps.Count - 1;
                var pts = new List<Vector3> { wps[0] };
                for (int i = 0; i < last; i++)
                {
                    Vector3 p0 = i > 0 ? wps[i - 1] : closed ? wps[last - 1] : wps[0] * 2f - wps[1];
                    Vector3 p3 = i < last - 1 ? wps[i + 2] : closed ? wps[1] : wps[last] * 2f - wps[last - 1];
                    for (int k = 1; k <= steps; k++)
                    {
                        pts.Add(CatmullRom(p0, wps[i], wps[i + 1], p3, (float)k / steps));
                    }
                }
                var dist = new float[pts.Count];
                for (int i = 1; i < pts.Count; i++)
                {
                    dist[i] = dist[i - 1] + (pts[i] - pts[i - 1]).magnitude;
                }
                return e =>
                {
                    float d = Math.Clamp(e, 0f, 1f) * dist[dist.Length - 1];
                    int i = 1;
                    while (i < pts.Count - 1 && dist[i] < d)
                    {
                        i++;
                    }
                    Vector3 p = pts[0];
                    if (pts.Count > 1)
                    {
                        float seg = dist[i] - dist[i - 1];
                        p = pts[i - 1] + (pts[i] - pts[i - 1]) * (seg > 0f ? (d - dist[i - 1]) / seg : 1f);
                    }
                    if (local)
                    {
                        t.localPosition = p;
                    }
                    else
                    {
                        t.position = p;
                    }
                };
            });
            return tween;
        }

        // Exact at the ends, so a linear path (one step a segment) passes through each point.
        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u) =>
            (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u) + (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f;
    }
}
