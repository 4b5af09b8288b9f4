// Stand-in for DOTween's DOTween and DOVirtual classes (DG.Tweening): the running tweens and their frame update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static DOTweenComponent _host;

        static DOTween()
        {
            EngineHost.OnReset += () =>
            {
                _tweens.Clear();
                _host = null;
            };
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Add(new Tweener(null, duration, () =>
            {
                float s = getter();
                return e => setter(s + (endValue - s) * e);
            }));

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            Add(new Tweener(null, duration, () =>
            {
                Vector2 s = getter();
                return e => setter(s + (endValue - s) * e);
            }));

        // Kills the running tweens whose id or target is the given object.
        public static void Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return;
            }
            foreach (Tween t in _tweens.ToArray())
            {
                if (ReferenceEquals(t._target, targetOrId) || targetOrId.Equals(t._id))
                {
                    t.Kill(complete);
                }
            }
        }

        public static void KillAll()
        {
            foreach (Tween t in _tweens)
            {
                t._active = false;
            }
            _tweens.Clear();
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (_host == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _host = go.AddComponent<DOTweenComponent>();
            }
            _tweens.Add(t);
            return t;
        }

        internal static void Detach(Tween t) => _tweens.Remove(t);

        internal static void Update()
        {
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t._active || t._parent != null)
                {
                    continue;
                }
                if (t._link is GameObject link && link == null)
                {
                    t._active = false;
                    continue;
                }
                try
                {
                    t.Goto(t._time + (t._ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime), true);
                }
                catch (Exception e)
                {
                    // As the real library's safe mode: a tween whose setter fails is dropped.
                    t._active = false;
                    Debug.LogWarning("DOTween: a tween failed and was killed: " + e.GetType().Name + ": " + e.Message);
                }
            }
            _tweens.RemoveAll(t => !t._active);
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence s = DOTween.Sequence().AppendInterval(delay);
            s._onStep = callback;
            s._ignoreTimeScale = ignoreTimeScale;
            return s;
        }
    }

    // Lives on the kept "[DOTween]" object and runs the tweens once a frame, after LateUpdate.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// This stub advances every tween in LateUpdate, whereas DOTween advances tweens in Update
        /// by default.
        /// </summary>
        void LateUpdate()
        {
            DOTween.Update();
        }
    }
}
