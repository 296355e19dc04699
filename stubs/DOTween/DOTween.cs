// Stand-in for DOTween's entry points (DG.Tweening): DOTween (To, Sequence, Kill, KillAll), DOVirtual, the enums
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
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum PathType { Linear, CatmullRom, CubicBezier }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;

        public static Sequence Sequence() => TweenManager.Add(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            TweenManager.Make(() => getter(), v => setter(v), duration, (s, e) => s + (endValue - s) * e);
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            TweenManager.Make(() => getter(), v => setter(v), duration, (s, e) => s + (endValue - s) * e);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            TweenManager.Make(() => getter(), v => setter(v), duration, (s, e) => s + (endValue - s) * e);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            TweenManager.Make(() => getter(), v => setter(v), duration, (s, e) => s + (endValue - s) * e);

        /// <summary>Kills every tween (completing them first if asked); returns how many.</summary>
        public static int KillAll(bool complete = false) => TweenManager.KillWhere(t => true, complete);

        /// <summary>Kills the tweens whose target or id is <paramref name="targetOrId"/>.</summary>
        public static int Kill(object targetOrId, bool complete = false) =>
            targetOrId == null ? 0 : TweenManager.KillWhere(t => Equals(t.target, targetOrId) || Equals(t.id, targetOrId), complete);
    }

    public static class DOVirtual
    {
        /// <summary>Calls <paramref name="callback"/> after <paramref name="delay"/> seconds (an empty sequence).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            DOTween.Sequence().AppendInterval(delay).OnStepComplete(callback);

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return DOTween.To(() => value, v => { value = v; onVirtualUpdate?.Invoke(v); }, to, duration);
        }
    }

    /// <summary>Holds the running (not sequenced) tweens and advances them each frame.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenManager()
        {
            EngineLoop.OnFrame += Update;
            EngineLoop.OnReset += () => KillWhere(t => true, false);
        }

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        internal static Tweener Make<T>(Func<T> getter, Action<T> setter, float duration, Func<T, float, T> evaluate, object target = null) =>
            Add(new TweenerCore<T>(getter, setter, evaluate) { duration = Math.Max(0f, duration), target = target });

        internal static int KillWhere(Predicate<Tween> match, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.isSequenced || !match(t)) continue;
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
                if (!t.active || t.isSequenced) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.DoKill(); continue; } // target destroyed
                try { t.Update(dt); }
                catch (Exception e) { Debug.LogWarning("DOTween: a tween was killed after an error inside it: " + e); t.DoKill(); }
            }
            tweens.RemoveAll(t => !t.active || t.isSequenced);
        }
    }

    internal static class EaseMath
    {
        public static float Evaluate(Tween t, float x)
        {
            if (x <= 0f) return 0f;
            if (x >= 1f && t.easeType != Ease.INTERNAL_Custom && !(t.easeType >= Ease.Flash && t.easeType <= Ease.InOutFlash)) return 1f;
            var ease = t.easeType;
            if (ease == Ease.INTERNAL_Custom) return t.easeCurve == null || t.easeCurve.length == 0 ? x : t.easeCurve.Evaluate(x);
            if (ease >= Ease.Flash && ease <= Ease.InOutFlash)
            {   // flashes back and forth between start and end 'overshoot' times
                int n = Math.Max(1, (int)Math.Round(t.overshoot));
                float phase = x * n; int k = (int)Math.Floor(phase); float f = phase - k;
                if (k >= n) { k = n - 1; f = 1f; }
                return k % 2 == 0 ? f : 1f - f;
            }
            if (ease < Ease.InSine || ease > Ease.InOutBounce) return x;
            int family = ((int)ease - 2) / 3, mode = ((int)ease - 2) % 3;
            Func<float, float> fin = v => In(family, v, t.overshoot, t.period);
            if (mode == 0) return fin(x);
            if (mode == 1) return 1f - fin(1f - x);
            return x < 0.5f ? fin(2f * x) / 2f : 1f - fin(2f - 2f * x) / 2f;
        }

        static float In(int family, float x, float overshoot, float period)
        {
            switch (family)
            {
                case 0: return 1f - MathF.Cos(x * MathF.PI / 2f);
                case 1: return x * x;
                case 2: return x * x * x;
                case 3: return x * x * x * x;
                case 4: return x * x * x * x * x;
                case 5: return x == 0f ? 0f : MathF.Pow(2f, 10f * (x - 1f));
                case 6: return 1f - MathF.Sqrt(1f - x * x);
                case 7:
                    float p = period > 0f ? period : 0.3f;
                    return x == 0f || x == 1f ? x : -MathF.Pow(2f, 10f * (x - 1f)) * MathF.Sin((x - 1f - p / 4f) * 2f * MathF.PI / p);
                case 8: return x * x * ((overshoot + 1f) * x - overshoot);
                default: return 1f - OutBounce(1f - x);
            }
        }

        static float OutBounce(float x)
        {
            if (x < 1f / 2.75f) return 7.5625f * x * x;
            if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
            if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
            x -= 2.625f / 2.75f; return 7.5625f * x * x + 0.984375f;
        }
    }
}
