// Stand-in for DOTween's Tween, Tweener and Sequence: a tween moves its position through time (delay, loops,
// direction), renders its value with its ease, fires its callbacks, completes and is killed; a sequence places
// child tweens on its own timeline and renders them in order.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A tween clamps its position on the whole timeline and splits it into loop and in-loop time
    /// to render. It then fires its update, step and completion callbacks. Update adds frame time
    /// once the delay has passed, and a sequence renders its children at its own eased time.
    /// </summary>
    public abstract class Tween
    {
        public object target;
        public TweenCallback onUpdate, onStepComplete, onComplete;
        internal TweenCallback onStart;

        internal float duration, delay, delayWaited, position;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal Ease easeType = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal float overshoot = 1.70158f, period;
        internal bool autoKill = true, active = true, isPlaying = true, isComplete, started, delayDone, inSequence, reversed;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * Math.Max(1, loops);

        /// <summary>Captures start values the first time the tween is rendered.</summary>
        protected virtual void CaptureStart() { }
        /// <summary>Shows the tween at <paramref name="local"/> seconds into loop <paramref name="loop"/>.</summary>
        protected abstract void Render(float local, int loop);
        protected virtual void OnKilled() { }

        /// <summary>Moves the tween to a position on its whole timeline (loops included) and fires what it passes.</summary>
        internal void Goto(float pos)
        {
            if (!active) return;
            if (!started) { started = true; CaptureStart(); onStart?.Invoke(); }
            float full = FullDuration;
            position = pos = pos < 0f ? 0f : pos > full ? full : pos;
            int loop; float t;
            if (duration <= 0f) { loop = loops > 0 ? loops - 1 : 0; t = 0f; }
            else
            {
                loop = (int)(pos / duration); t = pos - loop * duration;
                if (loops > 0 && loop >= loops) { loop = loops - 1; t = duration; }
            }
            Render(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - t : t, loop);
            if (!active) return;
            onUpdate?.Invoke();
            bool complete = loops >= 0 && pos >= full;
            int done = complete ? Math.Max(1, loops) : loop;
            if (done != loopsDone) { bool forward = done > loopsDone; loopsDone = done; if (forward) onStepComplete?.Invoke(); }
            if (complete && !isComplete) { isComplete = true; onComplete?.Invoke(); }
            else if (!complete) isComplete = false;
        }

        /// <summary>Advances a running tween by one frame's time.</summary>
        internal void Update(float dt)
        {
            if (!active || !isPlaying) return;
            if (!delayDone && !reversed)
            {
                delayWaited += dt;
                if (delayWaited < delay) return;
                dt = delayWaited - delay; delayDone = true;
            }
            Goto(reversed ? position - dt : position + dt);
            if (!active) return;
            if (reversed && position <= 0f) isPlaying = false;
            else if (!reversed && isComplete) { isPlaying = false; if (autoKill) DoKill(); }
        }

        internal void DoComplete()
        {
            if (!active || loops < 0 || inSequence) return;
            delayDone = true; reversed = false;
            Goto(FullDuration);
            isPlaying = false;
            if (autoKill) DoKill();
        }

        internal void DoKill()
        {
            if (!active) return;
            active = false; isPlaying = false;
            OnKilled();
        }

        internal void SetPlaying(bool play, bool? backwards = null)
        {
            if (!active) return;
            if (backwards.HasValue) reversed = backwards.Value;
            isPlaying = play && (reversed ? position > 0f : !isComplete);
        }
    }

    public abstract class Tweener : Tween { }

    /// <summary>A tweener over a value of type T: start captured from the getter, value = evaluate(start, eased time).</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter; readonly Action<T> setter; readonly Func<T, float, T> evaluate;
        T startValue;

        internal ValueTweener(Func<T> getter, Action<T> setter, Func<T, float, T> evaluate)
        { this.getter = getter; this.setter = setter; this.evaluate = evaluate; }

        protected override void CaptureStart() => startValue = getter();

        protected override void Render(float local, int loop)
        {
            // A destroyed target only skips the setter here, and the tween keeps running.
            // DOTween's safe mode kills such a tween instead.
            if (target is UnityEngine.Object o && o == null) return; // target destroyed
            setter(evaluate(startValue, EaseMath.Evaluate(this, duration > 0f ? local / duration : 1f)));
        }
    }

    public sealed class Sequence : Tween
    {
        class Item { public float start; public Tween tween; }
        readonly List<Item> items = new List<Item>();
        internal float lastInsertTime;
        float lastLocal; int lastLoop;

        internal Sequence() { easeType = Ease.Linear; }

        internal void Add(float at, Tween t)
        {
            if (t == null || !t.active || t.inSequence || t == this || started) return;
            t.inSequence = true;
            if (t.loops < 0) t.loops = 1;
            lastInsertTime = at;
            Place(new Item { start = at + t.delay, tween = t });
            duration = Math.Max(duration, at + t.delay + t.FullDuration);
        }

        /// <summary>Moves everything later by <paramref name="by"/> seconds (for PrependInterval).</summary>
        internal void Shift(float by)
        {
            foreach (var i in items) i.start += by;
            duration += by; lastInsertTime = 0f;
        }

        void Place(Item it) => items.Insert(items.FindLastIndex(i => i.start <= it.start) + 1, it);

        protected override void Render(float local, int loop)
        {
            float to = duration > 0f ? EaseMath.Evaluate(this, local / duration) * duration : 0f;
            if (loop > lastLoop)
            {
                if (loopType == LoopType.Yoyo) RenderTo(lastLoop % 2 == 0 ? duration : 0f);
                else { RenderTo(duration); RenderTo(0f); }
            }
            lastLoop = loop;
            RenderTo(to);
        }

        void RenderTo(float to)
        {
            bool forward = to >= lastLocal;
            lastLocal = to;
            for (int n = 0; n < items.Count; n++)
            {
                if (!active) return;
                var it = items[forward ? n : items.Count - 1 - n];
                var c = it.tween;
                float local = to - it.start, target = local < 0f ? 0f : Math.Min(local, c.FullDuration);
                if (!c.started ? local < 0f : c.position == target) continue;
                c.Goto(target);
            }
        }

        protected override void OnKilled() { foreach (var i in items) i.tween.DoKill(); }
    }
}
