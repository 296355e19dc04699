// Stand-in for UnityEngine.Events: UnityEvent / UnityEvent<T0> / UnityEvent<T0..T3> Invoke their persistent calls (a target object and a
// method name, as a scene wires a button; the host adds them with AddPersistentListener) and then their runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>A call wired as in a scene: the method named on the target, given the event's arguments, or the one fixed argument, or none.</summary>
    [Serializable]
    public class PersistentCall
    {
        [SerializeField] private Object target;
        [SerializeField] private string methodName;
        [SerializeField] private object argument;
        public PersistentCall() { }
        public PersistentCall(Object target, string methodName, object argument = null) { this.target = target; this.methodName = methodName; this.argument = argument; }

        internal void Invoke(object[] args)
        {
            if (target == null || string.IsNullOrEmpty(methodName)) return;
            object[] use = argument != null ? new[] { argument } : args;
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            var methods = target.GetType().GetMethods(all).Where(m => m.Name == methodName).ToList();
            var method = methods.FirstOrDefault(m => Fits(m, use)) ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (method == null) { Debug.LogError($"No method {methodName} on {target.GetType().Name} for its persistent call."); return; }
            var ps = method.GetParameters();
            object[] pass = ps.Length == 0 ? null : use.Select((v, i) => Arg(v, ps[i].ParameterType)).ToArray();
            method.Invoke(method.IsStatic ? null : target, pass);
        }
        private static bool Fits(MethodInfo m, object[] args)
        {
            var ps = m.GetParameters();
            if (ps.Length != args.Length || ps.Length == 0) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType;
                bool ok = args[i] == null ? !t.IsValueType : t.IsInstanceOfType(args[i]) || (args[i] is IConvertible && (t.IsPrimitive || t.IsEnum));
                if (!ok) return false;
            }
            return true;
        }
        // A fixed argument from data (a number as double) converted to the parameter's type.
        private static object Arg(object v, Type t) =>
            v == null || t.IsInstanceOfType(v) ? v : t.IsEnum ? Enum.ToObject(t, Convert.ToInt64(v)) : Convert.ChangeType(v, t);
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> wiredCalls = new List<PersistentCall>();
        [NonSerialized] private readonly List<Delegate> _listeners = new List<Delegate>();
        protected void Add(Delegate d) { if (d != null) _listeners.Add(d); }
        public void RemoveAllListeners() => _listeners.Clear();
        /// <summary>Stand-in: wires a call the way a scene does (Unity does this in the editor).</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            wiredCalls.Add(new PersistentCall(target, methodName, argument));
        protected Delegate[] Calls(params object[] args)
        {
            foreach (var c in wiredCalls.ToArray()) c?.Invoke(args);
            return _listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (UnityAction d in Calls()) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 a0) { foreach (UnityAction<T0> d in Calls(a0)) d(a0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => Add(call);
        public void Invoke(T0 a0, T1 a1, T2 a2, T3 a3) { foreach (UnityAction<T0, T1, T2, T3> d in Calls(a0, a1, a2, a3)) d(a0, a1, a2, a3); }
    }
}
