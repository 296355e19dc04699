// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions: chained settings (ease, loops, delay,
// callbacks), sequence building (Append, Join, intervals) and control (Play, Pause, Kill,
// Complete, ...). Like DOTween's, they accept a null or dead tween and then do nothing.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        static bool Ok(Tween t) => t != null && t.active;

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { if (Ok(t)) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (Ok(t)) t.target = target; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (!Ok(t) || t.started || t.inSequence) return t;
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops; t.loopType = loopType; return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (Ok(t) && !t.inSequence) t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t.SetEase(ease, 1.70158f, 0f);
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (Ok(t)) { t.easeType = ease; t.overshoot = amplitude; t.period = period; t.easeCurve = null; }
            return t;
        }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (Ok(t)) { t.easeType = Ease.Curve; t.easeCurve = animCurve; }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onComplete = action; return t; }

        /// <summary>
        /// Unlike DOTween, whose Append and Join refuse to add to a sequence that has already
        /// started or to add a tween that is dead or already nested, this stub's Append and Join
        /// check only that the sequence itself is alive, and they do not check the tween or whether
        /// the sequence has started.
        /// </summary>
        public static Sequence Append(this Sequence s, Tween t) { if (Ok(s)) s.Add(s.duration, t); return s; }
        public static Sequence Join(this Sequence s, Tween t) { if (Ok(s)) s.Add(s.lastInsertTime, t); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { if (Ok(s) && !s.started) s.duration += interval; return s; }
        public static Sequence PrependInterval(this Sequence s, float interval) { if (Ok(s) && !s.started) s.Shift(interval); return s; }
    }

    public static class TweenExtensions
    {
        static bool Ok(Tween t) => t != null && t.active;

        public static void Complete(this Tween t) { if (Ok(t)) t.DoComplete(); }
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!Ok(t) || t.inSequence) return;
            if (complete) t.DoComplete();
            t.DoKill();
        }
        public static T Pause<T>(this T t) where T : Tween { if (Ok(t)) t.SetPlaying(false); return t; }
        public static T Play<T>(this T t) where T : Tween { if (Ok(t)) t.SetPlaying(true); return t; }
        public static void PlayForward(this Tween t) { if (Ok(t)) t.SetPlaying(true, false); }
        public static void PlayBackwards(this Tween t) { if (Ok(t)) t.SetPlaying(true, true); }

        public static bool IsActive(this Tween t) => Ok(t);
        public static float Duration(this Tween t, bool includeLoops = true) =>
            !Ok(t) ? 0f : includeLoops ? t.FullDuration : t.duration;
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (!Ok(t)) return 0f;
            if (includeLoops || t.duration <= 0f) return t.position;
            return t.isComplete ? t.duration : t.position % t.duration;
        }

        /// <summary>A yield instruction that waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new TweenWait(() => Ok(t) && !t.isComplete);
        /// <summary>Waits until the tween has played <paramref name="position"/> seconds (loops included), ends or is killed.</summary>
        public static CustomYieldInstruction WaitForPosition(this Tween t, float position) =>
            new TweenWait(() => Ok(t) && !t.isComplete && t.position < position);

        sealed class TweenWait : CustomYieldInstruction
        {
            readonly System.Func<bool> wait;
            public TweenWait(System.Func<bool> wait) { this.wait = wait; }
            public override bool keepWaiting => wait();
        }
    }
}
