// Stand-in for Unity's player loop (the host drives it frame by frame through EngineLoop), Time, coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The frame loop the host drives: Step() runs one frame of Start, Update, coroutines, LateUpdate, OnFrame hooks, destroys, scene loads.</summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double time)> s_destroyQueue = new List<(Object, double)>();
        static readonly List<Component> s_deferred = new List<Component>();
        static int s_deferDepth;
        internal static int s_assetDepth;
        internal static int s_frame;          // frames started
        static bool s_endOfFrame;
        internal static double s_time, s_unscaledTime;

        /// <summary>Seconds a frame lasts (Time.deltaTime at timeScale 1).</summary>
        public static float FrameDeltaTime { get; set; } = 1f / 60f;
        /// <summary>Set by the host: builds the named scene's objects; false if it knows no such scene.</summary>
        public static Func<string, bool> SceneBuilder;
        /// <summary>Set by the host: whether it can build the named scene (Application.CanStreamedLevelBeLoaded).</summary>
        public static Func<string, bool> SceneExists;
        /// <summary>Runs once a frame after LateUpdate (tween updates hook here).</summary>
        public static event Action OnFrame;
        /// <summary>Runs at the end of Reset().</summary>
        public static event Action OnReset;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>Exceptions thrown by scripts during the loop (each is also logged, as Unity does).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !done(); i++) Step();
            return done();
        }

        public static void Step()
        {
            s_frame++;
            // Start, before the first Update (loop: Starts may create further scripts)
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = s_behaviours.Where(b => !b.m_started && b.m_awoken && !b.m_destroyed && b.isActiveAndEnabled).ToArray();
                if (pending.Length == 0) break;
                foreach (var b in pending)
                {
                    if (b.m_started || b.m_destroyed || !b.isActiveAndEnabled) continue;
                    b.m_started = true;
                    if (Call(b, Hooks.Of(b.GetType()).Start) is IEnumerator routine) b.StartCoroutine(routine);
                }
            }
            // FixedUpdate runs exactly once each frame here, just before Update, whatever
            // FrameDeltaTime is. Unity runs it zero or more times a frame to keep its fixed
            // timestep.
            Each(h => h.FixedUpdate);
            Each(h => h.Update);
            RunCoroutines();
            Each(h => h.LateUpdate);
            if (OnFrame != null)
                foreach (Action a in OnFrame.GetInvocationList())
                    try { a(); } catch (Exception e) { Report(e); }
            s_endOfFrame = true;
            RunCoroutines();
            s_endOfFrame = false;
            RunDestroyQueue();
            SceneManager.EndOfFrame();
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_objects.RemoveAll(g => g.m_destroyed);
            s_unscaledTime += FrameDeltaTime;
            s_time += FrameDeltaTime * Time.timeScale;
            Time.frameCount++;
        }

        public static void Reset()
        {
            // OnDestroy handlers may make new objects (lazy singletons): destroy until none is left
            for (int i = 0; i < 5; i++)
            {
                var roots = s_objects.Where(g => !g.m_destroyed && g.transform.parent == null).ToArray();
                if (roots.Length == 0) break;
                foreach (var go in roots) DestroyNow(go);
            }
            s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_destroyQueue.Clear(); s_deferred.Clear();
            s_deferDepth = 0; s_assetDepth = 0; s_frame = 0; s_time = s_unscaledTime = 0;
            Time.frameCount = 0; Time.timeScale = 1f;
            SceneManager.ResetScenes();
            Resources.ClearCache();
            QuitRequested = false;
            Application.openedURLs.Clear();
            Errors.Clear();
            OnReset?.Invoke();
        }

        /// <summary>Builds objects as a scene load does: their Awake/OnEnable run after build() returns, once their fields are set.</summary>
        public static void Build(Action build)
        {
            s_deferDepth++;
            try { build(); }
            finally { if (--s_deferDepth == 0) FlushDeferred(); }
        }

        /// <summary>Builds a prefab asset (like one loaded from Resources): its scripts never wake; Instantiate copies it.</summary>
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            s_assetDepth++;
            try { return build(); }
            finally { s_assetDepth--; }
        }

        static void FlushDeferred()
        {
            var list = s_deferred.ToArray();
            s_deferred.Clear();
            foreach (var c in list) Activate(c);
        }

        static void Each(Func<Hooks, MethodInfo> hook)
        {
            foreach (var b in s_behaviours.ToArray())
            {
                var m = hook(Hooks.Of(b.GetType()));
                if (m != null && b.m_started && !b.m_destroyed && b.isActiveAndEnabled) Call(b, m);
            }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Errors.Add(e);
            Debug.LogException(e);
        }

        internal static object Call(object target, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (Exception e) { Report(e); return null; }
        }

        #region Lifecycle
        // Awake (once) then OnEnable, when the component's object is live (active in a scene).
        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_destroyed || mb.gameObject.m_isAsset) return;
            if (s_deferDepth > 0) { s_deferred.Add(mb); return; }
            if (!mb.gameObject.IsLive) return;
            var h = Hooks.Of(mb.GetType());
            if (!mb.m_awoken) { mb.m_awoken = true; Call(mb, h.Awake); }
            if (mb.m_enabled && !mb.m_enabledState && !mb.m_destroyed && mb.gameObject.IsLive) { mb.m_enabledState = true; Call(mb, h.OnEnable); }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            StopCoroutines(mb, c => true);
            if (!mb.m_enabledState) return;
            mb.m_enabledState = false;
            Call(mb, Hooks.Of(mb.GetType()).OnDisable);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_enabled) Activate(mb);
            else if (mb.m_enabledState) { mb.m_enabledState = false; Call(mb, Hooks.Of(mb.GetType()).OnDisable); }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                if (active) Activate(mb); else Deactivate(mb);
            }
            foreach (var child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) ActivationChanged(child.gameObject, active);
        }
        #endregion

        #region Destroy
        internal static void QueueDestroy(Object obj, float t) => s_destroyQueue.Add((obj, s_time + t));

        static void RunDestroyQueue()
        {
            var due = s_destroyQueue.Where(d => d.time <= s_time + 1e-6).ToArray();
            s_destroyQueue.RemoveAll(d => d.time <= s_time + 1e-6);
            foreach (var d in due) if (d.obj) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_destroyed || obj.m_dying) return;
            obj.m_dying = true;
            switch (obj)
            {
                case GameObject go:
                    if (go.IsLive) ActivationChanged(go, false);
                    DestroyTree(go);
                    go.transform.m_parent?.m_children.Remove(go.transform);
                    break;
                case Transform t:
                    Debug.LogError($"Destroy({t.name}'s transform): a transform goes only with its object; nothing destroyed");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb) { Deactivate(mb); EndBehaviour(mb); }
                    c.gameObject.m_components.Remove(c);
                    c.m_destroyed = true;
                    break;
                default:
                    if (obj is ScriptableObject so) { var h = Hooks.Of(so.GetType()); Call(so, h.OnDisable); Call(so, h.OnDestroy); }
                    obj.m_destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.m_children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb) EndBehaviour(mb);
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            StopCoroutines(mb, c => true);
            if (mb.m_ended) return;
            mb.m_ended = true;
            if (mb.m_awoken) Call(mb, Hooks.Of(mb.GetType()).OnDestroy);
            mb.m_destroyed = true;
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError($"StartCoroutine on {owner.name}: no routine given"); return null; }
            if (owner.m_destroyed || !owner.gameObject.IsLive)
            {
                Debug.LogError($"StartCoroutine on {owner.name}: its object is inactive or destroyed, so nothing runs");
                return null;
            }
            var co = new Coroutine { m_owner = owner };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in s_coroutines.ToArray())
                if (co.m_owner == owner && !co.m_done && which(co)) co.Finish();
        }

        static void RunCoroutines()
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (co.m_owner.m_destroyed || !co.m_owner.gameObject.IsLive) { co.Finish(); continue; }
                if (Ready(co)) Advance(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.m_wait)
            {
                case WaitForEndOfFrame _: return s_endOfFrame && s_frame >= co.m_readyFrame;
                case Coroutine c: return !s_endOfFrame && c.m_done;
                case AsyncOperation op: return !s_endOfFrame && op.isDone;
                case WaitForSeconds _: return !s_endOfFrame && s_frame >= co.m_readyFrame && s_time + 1e-6 >= co.m_resumeTime;
                default: return !s_endOfFrame && s_frame >= co.m_readyFrame;
            }
        }

        // Runs the coroutine until it yields something that has to be waited for.
        static void Advance(Coroutine co)
        {
            if (co.m_running) return;
            co.m_running = true;
            try
            {
                while (!co.m_done)
                {
                    if (co.m_stack.Count == 0) { co.Finish(); return; }
                    var top = co.m_stack.Peek();
                    bool moved;
                    try { moved = top.MoveNext(); }
                    catch (Exception e) { Report(e); co.Finish(); return; }
                    if (co.m_done) return;
                    if (!moved) { co.m_stack.Pop(); continue; }
                    var y = top.Current;
                    co.m_wait = y;
                    co.m_readyFrame = s_frame + 1;
                    switch (y)
                    {
                        case IEnumerator nested when !ReferenceEquals(nested, top): co.m_stack.Push(nested); continue;
                        case Coroutine c when c.m_done: continue;
                        case AsyncOperation op when op.isDone: continue;
                        case WaitForSeconds w: co.m_resumeTime = s_time + w.m_Seconds; return;
                        case WaitForEndOfFrame _: co.m_readyFrame = s_endOfFrame ? s_frame + 1 : s_frame; return;
                        default: return;
                    }
                }
            }
            finally { co.m_running = false; }
        }
        #endregion
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Each frame lasts the fixed FrameDeltaTime (1/60 s by default), so deltaTime, time and
        /// unscaledTime advance in set steps, not by measured frame time as in Unity. At timeScale
        /// 0.5, deltaTime is 1/120 s.
        /// </summary>
        public static float deltaTime => EngineLoop.FrameDeltaTime * timeScale;
        public static float time => (float)EngineLoop.s_time;
        public static float unscaledTime => (float)EngineLoop.s_unscaledTime;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_readyFrame;
        internal double m_resumeTime;
        internal bool m_done, m_running;

        internal Coroutine() { }
        internal void Finish() { m_done = true; m_stack.Clear(); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            isDone = true;
            progress = 1f;
        }
    }
}
