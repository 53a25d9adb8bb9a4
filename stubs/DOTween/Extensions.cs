// Stand-in for DOTween (DG.Tweening): the extension methods the game calls on tweens and transforms.
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        // withCallbacks: also fire the callbacks inside a sequence (the tween's own OnComplete always fires). A null tween is
        // ignored, as DOTween does (it only logs it at its verbose level).
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || !t.active || t.loops < 0)
                return;
            t.Goto(t.FullDuration, withCallbacks, true);
            if (t.parent == null)
                t.Deactivate();
        }

        public static int CompletedLoops(this Tween t) { return t.completedLoops; }

        public static bool IsComplete(this Tween t) { return t.complete; }

        public static bool IsPlaying(this Tween t) { return t.active && t.playing && !t.complete; }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active)
                return;
            if (complete)
                Complete(t);
            t.Deactivate();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active)
                t.playing = true;
            return t;
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            // includeDelay is ignored, as tweens in this stub have no delay.
            if (!t.active)
                return;
            if (t.started)
                t.Goto(0f, false, false);
            t.playing = false;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTween(t);
        }

        sealed class WaitForTween : CustomYieldInstruction
        {
            readonly Tween _tween;
            public WaitForTween(Tween tween) { _tween = tween; }
            public override bool keepWaiting => _tween.active && !_tween.complete;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.AddPart(s.duration, t, null);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.AddPart(atPosition, t, null);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s.AddPart(atPosition, null, callback);
            return s;
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            s.PrependPart(t);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.easeCurve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.easeCurve = animCurve;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.isRelative = true;
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            t.isSpeedBased = isSpeedBased;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored here and in DOLocalMoveY; DOTween rounds the moved values to
            // whole numbers when it is true.
            return Target(DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            // Only the Y axis moves.
            return Target(DOTween.To(() => target.localPosition, v =>
            {
                Vector3 p = target.localPosition;
                p.y = v.y;
                target.localPosition = p;
            }, new Vector3(0f, endValue, 0f), duration), target);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Target(DOTween.ToEuler(() => target.localRotation, q => target.localRotation = q, endValue, duration), target);
        }

        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution = 10, Color? gizmoColor = null)
        {
            // pathType, pathMode, resolution and gizmoColor are ignored, so the path is always
            // Catmull-Rom from the current world position. DOTween follows the given type and mode
            // and uses resolution for the detail of curved paths.
            return Target(DOTween.ToPath(() => target.position, v => target.position = v, new Path(path), duration), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Target(DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration), target);
        }

        static T Target<T>(T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }
    }
}
