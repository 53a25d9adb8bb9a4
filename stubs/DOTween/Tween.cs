// Stand-in for DOTween (DG.Tweening): tweens, tweeners and sequences, written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Plugins.Core.PathCore;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object id, target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool isRelative, isSpeedBased;
        internal TweenCallback onComplete, onUpdate;
        internal Sequence parent;
        internal bool active = true, playing = true, started, applied, complete;
        internal float position;
        internal int completedLoops;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal virtual void Startup() { started = true; }

        // Applies the position p (0..duration) inside the current loop.
        internal abstract void ApplyLoopPosition(float p, bool callbacks);

        // Moves the tween to the time pos (from its start, loops included).
        internal void Goto(float pos, bool innerCallbacks, bool ownCallbacks)
        {
            if (!active)
                return;
            if (!started)
                Startup();
            float full = FullDuration;
            pos = Math.Max(0f, Math.Min(pos, full));
            if (applied && pos == position)
                return;
            position = pos;
            bool done = pos >= full;
            int loop = done ? loops - 1 : duration > 0f ? (int)(pos / duration) : 0;
            float p = done ? duration : pos - loop * duration;
            completedLoops = done ? loops : loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                p = duration - p;
            ApplyLoopPosition(p, innerCallbacks);
            applied = true;
            if (ownCallbacks && onUpdate != null)
                onUpdate();
            if (done && !complete)
            {
                complete = true;
                if (ownCallbacks && onComplete != null)
                    onComplete();
            }
            else if (!done)
                complete = false;
        }

        internal virtual void Deactivate()
        {
            active = false;
            playing = false;
        }
    }

    public abstract class Tweener : Tween
    {
        public abstract Tweener ChangeEndValue(object newEndValue, bool snapStartValue = false);
        public abstract Tweener ChangeEndValue(object newEndValue, float newDuration = -1, bool snapStartValue = false);
    }

    public sealed class Sequence : Tween
    {
        sealed class Part
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Part> _parts = new List<Part>();
        float _lastP;

        /// <summary>
        /// ease is set, but the Sequence's ApplyLoopPosition never reads it, so SetEase has no
        /// effect on a Sequence here, whereas DOTween eases the whole sequence timeline.
        /// </summary>
        internal Sequence() { ease = Ease.Linear; }

        internal void AddPart(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.parent = this;
                duration = Math.Max(duration, at + tween.FullDuration);
            }
            int i = _parts.Count;
            while (i > 0 && _parts[i - 1].at > at)
                i--;
            _parts.Insert(i, new Part { at = at, tween = tween, callback = callback });
        }

        internal void PrependPart(Tween tween)
        {
            float shift = tween.FullDuration;
            foreach (Part part in _parts)
                part.at += shift;
            duration += shift;
            AddPart(0f, tween, null);
        }

        internal void AddInterval(float interval) { duration += interval; }

        internal override void ApplyLoopPosition(float p, bool callbacks)
        {
            if (p >= _lastP)
            {
                for (int i = 0; i < _parts.Count; i++)
                {
                    Part part = _parts[i];
                    if (part.at > p)
                        break;
                    if (part.tween != null)
                        part.tween.Goto(p - part.at, callbacks, callbacks);
                    else if (!part.fired)
                    {
                        part.fired = true;
                        if (callbacks)
                            part.callback();
                    }
                }
            }
            else
            {
                for (int i = _parts.Count - 1; i >= 0; i--)
                {
                    Part part = _parts[i];
                    if (part.tween != null && part.tween.started)
                        part.tween.Goto(p - part.at, callbacks, callbacks);
                    else if (part.tween == null && part.at > p)
                        part.fired = false;
                }
            }
            _lastP = p;
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Part part in _parts)
                part.tween?.Deactivate();
        }
    }
}

namespace DG.Tweening.Core
{
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> _getter;
        readonly DOSetter<T1> _setter;
        readonly Func<T1, T2, T2> _startOf;
        readonly Func<T2, T2, float, T1> _evaluate;
        readonly Func<T2, T2, T2> _add;
        readonly Func<T2, T2, float> _distance;
        T2 _start, _end, _endInput;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, T2> startOf,
            Func<T2, T2, float, T1> evaluate, Func<T2, T2, T2> add, Func<T2, T2, float> distance)
        {
            _getter = getter;
            _setter = setter;
            _endInput = _end = endValue;
            this.duration = duration;
            _startOf = startOf;
            _evaluate = evaluate;
            _add = add;
            _distance = distance;
        }

        internal override void Startup()
        {
            base.Startup();
            _start = _startOf(_getter(), _endInput);
            _end = isRelative && _add != null ? _add(_start, _endInput) : _endInput;
            // As in DOTween, speed-based has no effect inside a sequence.
            if (isSpeedBased && parent == null)
                duration = duration > 0f ? _distance(_start, _end) / duration : 0f;
        }

        internal override void ApplyLoopPosition(float p, bool callbacks)
        {
            float t = duration > 0f ? p / duration : 1f;
            _setter(_evaluate(_start, _end, DOTween.EaseValue(ease, easeCurve, t)));
        }

        public override Tweener ChangeEndValue(object newEndValue, bool snapStartValue = false)
        {
            return ChangeEndValue(newEndValue, -1f, snapStartValue);
        }

        public override Tweener ChangeEndValue(object newEndValue, float newDuration = -1, bool snapStartValue = false)
        {
            if (!(newEndValue is T2 end))
            {
                Debug.LogError("DOTween: ChangeEndValue: incorrect newEndValue type (is " + newEndValue?.GetType() + ", should be " + typeof(T2) + ")");
                return this;
            }
            if (!started)
                Startup();
            if (snapStartValue)
                _start = _startOf(_getter(), _endInput);
            _endInput = _end = end;
            if (newDuration > 0f)
                duration = newDuration;
            // Rewinds without pausing.
            position = 0f;
            applied = false;
            complete = false;
            completedLoops = 0;
            return this;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct QuaternionOptions { }
    public struct PathOptions { }
    public struct NoOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // Catmull-Rom path through the start position and the waypoints, walked by distance.
    public class Path
    {
        internal readonly Vector3[] points;
        readonly float[] _lengths;
        internal readonly float Length;

        internal Path(Vector3[] waypoints)
        {
            points = waypoints;
        }

        internal Path(Vector3 start, Vector3[] waypoints)
        {
            points = new Vector3[waypoints.Length + 1];
            points[0] = start;
            Array.Copy(waypoints, 0, points, 1, waypoints.Length);
            _lengths = new float[points.Length - 1];
            for (int i = 0; i < _lengths.Length; i++)
            {
                _lengths[i] = (points[i + 1] - points[i]).magnitude;
                Length += _lengths[i];
            }
        }

        internal Vector3 Evaluate(float t)
        {
            int n = _lengths.Length;
            if (n == 0)
                return points[0];
            float d = t * Length;
            int i = 0;
            while (i < n - 1 && d > _lengths[i])
            {
                d -= _lengths[i];
                i++;
            }
            float u = _lengths[i] > 0f ? d / _lengths[i] : 1f;
            Vector3 p0 = points[Math.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Math.Min(i + 2, n)];
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
        }
    }
}
