// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): timelines, loops, eases and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object _id;
        internal object _target;
        internal GameObject _link;
        internal float _duration;
        internal int _loops = 1;
        internal LoopType _loopType;
        internal Ease _ease;
        internal bool _ignoreTimeScale;
        internal bool _active = true;
        internal bool _started;
        internal bool _complete;
        internal Sequence _parent;
        internal TweenCallback _onComplete;
        internal TweenCallback _onStep;
        internal float _time; // from the start, loops included
        int _loop;

        internal float FullDuration => _loops < 0 ? (_duration > 0f ? float.PositiveInfinity : 0f) : _duration * _loops;

        internal Tween Root => _parent == null ? this : _parent.Root;

        internal bool Alive => Root._active;

        public bool IsActive() => _active;

        public bool IsPlaying() => _active && !_complete;

        // Tweens inside a Sequence are run by it and cannot be killed on their own.
        public void Kill(bool complete = false)
        {
            if (!_active || _parent != null)
            {
                return;
            }
            if (complete && _loops >= 0 && !_complete)
            {
                Goto(FullDuration, false);
            }
            _active = false;
        }

        // Moves to a time from the start; passing a loop end restarts the loop. Sequence
        // callbacks run only when `callbacks` is set (not on Kill(true)), OnComplete always.
        internal void Goto(float time, bool callbacks)
        {
            float full = FullDuration;
            // A hair short of the end counts as the end, so summed frame times finish on time.
            time = full - time < 1e-5f ? full : Math.Max(time, 0f);
            int loop = Math.Max(_loops, 1) - 1;
            float pos = _duration;
            if (time < full)
            {
                loop = (int)(time / _duration);
                pos = time - loop * _duration;
            }
            _time = time;
            while (_loop < loop && Alive)
            {
                Apply(LoopPos(_duration), callbacks);
                _loop++;
                Fire(_onStep);
                if (_loopType == LoopType.Restart)
                {
                    Apply(0f, false);
                }
            }
            _loop = loop;
            if (!Alive)
            {
                return;
            }
            Apply(LoopPos(pos), callbacks);
            if (!Alive)
            {
                return;
            }
            if (_loops < 0 || time < full)
            {
                _complete = false;
            }
            else if (!_complete)
            {
                _complete = true;
                Fire(_onStep);
                Fire(_onComplete);
                if (_parent == null)
                {
                    _active = false;
                }
            }
        }

        // Yoyo plays every second loop backwards.
        float LoopPos(float pos) => _loopType == LoopType.Yoyo && _loop % 2 == 1 ? _duration - pos : pos;

        // Applies a position within one loop (0.._duration).
        internal abstract void Apply(float pos, bool callbacks);

        // As the real library's safe mode: a failing callback is reported, not thrown.
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween callback failed: " + e.GetType().Name + ": " + e.Message);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> _startup;
        Action<float> _set;
        internal bool _closePath;

        // `startup` reads the start value when the tween first runs and returns the setter
        // taking the eased fraction.
        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            _target = target;
            _duration = duration;
            _startup = startup;
            _ease = Ease.OutQuad;
        }

        internal override void Apply(float pos, bool callbacks)
        {
            if (_target is UnityEngine.Object o && o == null)
            {
                Root._active = false;
                return;
            }
            if (!_started)
            {
                _started = true;
                _set = _startup();
            }
            _set(_duration > 0f ? EaseCurve.Evaluate(_ease, pos / _duration) : 1f);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> _items = new List<(float, Tween, TweenCallback)>();
        float _lastStart;
        float _lastPos = -1f;

        internal Sequence()
        {
            _ease = Ease.Linear;
        }

        public Sequence Append(Tween t) => Insert(_duration, t);

        public Sequence Join(Tween t) => Insert(_lastStart, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Detach(t);
            t._parent = this;
            _items.Add((atPosition, t, null));
            _lastStart = atPosition;
            _duration = Math.Max(_duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            _lastStart = _duration;
            _duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            _lastStart = _duration;
            _items.Add((_duration, null, callback));
            return this;
        }

        internal override void Apply(float pos, bool callbacks)
        {
            _started = true;
            if (_duration > 0f)
            {
                pos = Math.Clamp(EaseCurve.Evaluate(_ease, pos / _duration), 0f, 1f) * _duration;
            }
            // Going back (a loop restart) rewinds the nested tweens last to first.
            bool back = pos < _lastPos;
            for (int n = 0; n < _items.Count && Alive; n++)
            {
                var item = _items[back ? _items.Count - 1 - n : n];
                Tween t = item.tween;
                if (t == null)
                {
                    if (callbacks && !back && item.at > _lastPos && item.at <= pos)
                    {
                        Fire(item.callback);
                    }
                    continue;
                }
                float local = pos - item.at;
                if (local < 0f && !t._started)
                {
                    continue;
                }
                local = Math.Clamp(local, 0f, t.FullDuration);
                if (!t._started || local != t._time)
                {
                    t.Goto(local, callbacks);
                }
            }
            _lastPos = back && pos <= 0f ? -1f : pos;
        }
    }
}
