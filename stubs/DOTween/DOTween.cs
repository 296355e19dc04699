// Stand-in for DOTween's entry points (DG.Tweening): DOTween (To, Sequence, KillAll), DOVirtual, the enums
// and delegates. Tweens are updated once a frame from UnityEngine.EngineLoop.OnFrame with the stand-in's Time;
// EngineLoop.Reset kills them all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    public enum RotateMode { Fast, WorldAxisAdd, LocalAxisAdd }
    /// <summary>
    /// Only these ten values exist here. DOTween's other Ease values, such as InQuad or OutBounce,
    /// are not defined in this stub.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InOutQuad, OutElastic, OutBack, InOutFlash, Curve }

    public static class DOTween
    {
        public static Sequence Sequence() => RunningTweens.Add(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            RunningTweens.Make(() => getter(), v => setter(v), duration, (s, e) => s + (endValue - s) * e);
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            RunningTweens.Make(() => getter(), v => setter(v), duration, (s, e) => s + (endValue - s) * e);

        /// <summary>Kills every tween (completing them first if asked); returns how many.</summary>
        public static int KillAll(bool complete = false) => RunningTweens.KillWhere(t => true, complete);
    }

    /// <summary>
    /// Here DelayedCall ignores ignoreTimeScale and waits on the stub's Time.deltaTime. In DOTween,
    /// true (the default) makes the delay run on unscaled time.
    /// </summary>
    public static class DOVirtual
    {
        /// <summary>Calls <paramref name="callback"/> after <paramref name="delay"/> seconds (an empty sequence).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            DOTween.Sequence().AppendInterval(delay).OnStepComplete(callback);
    }

    /// <summary>Holds the running (not sequenced) tweens and advances them each frame.</summary>
    internal static class RunningTweens
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static RunningTweens()
        {
            EngineLoop.OnFrame += Update;
            EngineLoop.OnReset += () => KillWhere(t => true, false);
        }

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        internal static Tweener Make<T>(Func<T> getter, Action<T> setter, float duration, Func<T, float, T> evaluate, object target = null) =>
            Add(new ValueTweener<T>(getter, setter, evaluate) { duration = Math.Max(0f, duration), target = target });

        internal static int KillWhere(Predicate<Tween> match, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.inSequence || !match(t)) continue;
                if (complete) t.DoComplete();
                t.DoKill(); n++;
            }
            tweens.RemoveAll(t => !t.active);
            return n;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.inSequence) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.DoKill(); continue; } // target destroyed
                try { t.Update(dt); }
                catch (Exception e) { Debug.LogWarning("DOTween: a tween was killed after an error inside it: " + e); t.DoKill(); }
            }
            tweens.RemoveAll(t => !t.active || t.inSequence);
        }
    }

    internal static class EaseMath
    {
        public static float Evaluate(Tween t, float x)
        {
            if (x <= 0f) return 0f;
            if (t.easeType == Ease.Curve) return t.easeCurve == null || t.easeCurve.length == 0 ? x : t.easeCurve.Evaluate(x);
            if (t.easeType == Ease.InOutFlash)
            {   // flashes back and forth between start and end 'overshoot' times
                int n = Math.Max(1, (int)Math.Round(t.overshoot));
                float phase = x * n; int k = (int)Math.Floor(phase); float f = phase - k;
                if (k >= n) { k = n - 1; f = 1f; }
                return k % 2 == 0 ? f : 1f - f;
            }
            if (x >= 1f) return 1f;
            float y = x - 1f;
            switch (t.easeType)
            {
                case Ease.InSine: return 1f - MathF.Cos(x * MathF.PI / 2f);
                case Ease.OutSine: return MathF.Sin(x * MathF.PI / 2f);
                case Ease.InOutSine: return (1f - MathF.Cos(x * MathF.PI)) / 2f;
                case Ease.OutQuad: return 1f - y * y;
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : 1f - 2f * y * y;
                case Ease.OutBack: return 1f + y * y * ((t.overshoot + 1f) * y + t.overshoot);
                case Ease.OutElastic:
                    float p = t.period > 0f ? t.period : 0.3f;
                    return 1f + MathF.Pow(2f, -10f * x) * MathF.Sin((x - p / 4f) * 2f * MathF.PI / p);
                default: return x;
            }
        }
    }
}
