// Stand-in for DOTween (DG.Tweening): a small working replacement written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    // Numbers as in DOTween, so that serialized values keep their meaning.
    public enum Ease { Linear = 1, InSine = 2, OutSine = 3, InOutSine = 4, OutQuad = 6, OutCubic = 9, OutQuint = 15, InCirc = 20, OutBack = 27 }
    /// <summary>
    /// LoopType lacks DOTween's Incremental, and PathType, PathMode and RotateMode each keep one
    /// member of the several that DOTween has.
    /// </summary>
    public enum LoopType { Restart = 0, Yoyo = 1 }
    public enum PathType { CatmullRom = 1 }
    public enum PathMode { Ignore = 0 }
    public enum RotateMode { Fast = 0 }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static DOTweenComponent _runner;

        public static void Init(bool? recycleAllByDefault = null)
        {
            // recycleAllByDefault is ignored here, so tweens are never recycled, whereas DOTween
            // uses it to turn recycling on or off. DOTween's Init also returns a settings object,
            // while this one returns nothing.
            EnsureRunner();
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (c, e) => c, (s, e, t) => s + (e - s) * t, (a, b) => a + b, (s, e) => Math.Abs(e - s)));
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration, (c, e) => c, (s, e, t) => (int)Math.Round(s + (e - s) * t), (a, b) => a + b, (s, e) => Math.Abs(e - s)));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, (c, e) => c, (s, e, t) => s + (e - s) * t, (a, b) => a + b, (s, e) => (e - s).magnitude));
        }

        internal static TweenerCore<Quaternion, Vector3, QuaternionOptions> ToEuler(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration, (c, e) => c.eulerAngles,
                (s, e, t) => Quaternion.Euler(s + Shortest(e - s) * t), (a, b) => a + b, (s, e) => Shortest(e - s).magnitude));
        }

        internal static TweenerCore<Vector3, Path, PathOptions> ToPath(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Path endValue, float duration)
        {
            return Add(new TweenerCore<Vector3, Path, PathOptions>(getter, setter, endValue, duration, (c, e) => new Path(c, e.points), (s, e, t) => s.Evaluate(t), null, (s, e) => s.Length));
        }

        public static List<Tween> TweensByTarget(object target, bool playingOnly = false)
        {
            List<Tween> found = null;
            foreach (Tween t in _tweens)
            {
                if (t.active && t.target == target && (!playingOnly || (t.playing && !t.complete)))
                    (found ??= new List<Tween>()).Add(t);
            }
            return found;
        }

        static Vector3 Shortest(Vector3 d)
        {
            return new Vector3(Wrap(d.x), Wrap(d.y), Wrap(d.z));
        }

        static float Wrap(float a)
        {
            a %= 360f;
            return a > 180f ? a - 360f : a < -180f ? a + 360f : a;
        }

        static T Add<T>(T tween) where T : Tween
        {
            EnsureRunner();
            _tweens.Add(tween);
            return tween;
        }

        static void EnsureRunner()
        {
            if (_runner != null)
                return;
            // The runner was never made or was destroyed with everything else: tweens of the old world are dropped.
            foreach (Tween t in _tweens)
                t.active = false;
            _tweens.Clear();
            GameObject go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _runner = go.AddComponent<DOTweenComponent>();
        }

        internal static void Tick(float deltaTime)
        {
            int count = _tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween t = _tweens[i];
                if (!t.active || t.parent != null || !t.playing || t.complete)
                    continue;
                try
                {
                    // There is no global time scale in this stub; DOTween multiplies the frame
                    // time by DOTween.timeScale.
                    t.Goto(t.position + deltaTime, true, true);
                }
                catch (Exception e)
                {
                    // Safe mode: a tween whose target or callback fails is killed, the others go on.
                    Debug.LogWarning("DOTween: a tween was killed after an error: " + e.Message);
                    t.Deactivate();
                }
                if (t.complete)
                    t.Deactivate();
            }
            _tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        internal static float EaseValue(Ease ease, AnimationCurve curve, float t)
        {
            if (curve != null)
                return curve.Evaluate(t);
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.OutCubic: return 1f - (float)Math.Pow(1f - t, 3);
                case Ease.OutQuint: return 1f - (float)Math.Pow(1f - t, 5);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case Ease.OutBack:
                    const float s = 1.70158f;
                    float u = t - 1f;
                    return u * u * ((s + 1f) * u + s) + 1f;
                default: return t;
            }
        }
    }
}

namespace DG.Tweening.Core
{
    // Hidden DontDestroyOnLoad object that advances every tween on the player loop.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Tick(Time.deltaTime);
        }
    }
}
