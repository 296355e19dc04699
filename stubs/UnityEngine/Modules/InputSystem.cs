// Stand-in for Unity's Input System (UnityEngine.InputSystem): actions, maps, assets, bindings, references and PlayerInput.
// No devices are read. THE HOST DRIVES INPUT through three stand-in methods on InputAction:
//   Press(value)  - button down / value actuated: `started` (if idle) then `performed` (PassThrough: `performed` only);
//   Release()     - back to rest: `canceled` (Button/Value actions);
//   Fire(value)   - a tap: Press then Release.
// They run callbacks only while the action is enabled (as real input would), and return whether they did.
// PlayerInput routes its actions' callbacks to its per-action UnityEvents (actionEvents) or to onActionTriggered.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value = 0, Button = 1, PassThrough = 2 }
    public enum InputActionPhase { Disabled = 0, Waiting = 1, Started = 2, Performed = 3, Canceled = 4 }

    [Serializable]
    public struct InputBinding
    {
        [Flags] public enum DisplayStringOptions { DontUseShortDisplayNames = 1, DontOmitDevice = 2, DontIncludeInteractions = 4, IgnoreBindingOverrides = 8 }

        public InputBinding(string path, string action = null, string groups = null) { this.path = path; this.action = action; this.groups = groups; name = null; }
        public string name { get; set; }
        /// <summary>Control path such as "&lt;Keyboard&gt;/enter".</summary>
        public string path { get; set; }
        /// <summary>Binding groups (control schemes), ';'-separated.</summary>
        public string groups { get; set; }
        public string action { get; set; }

        public static InputBinding MaskByGroup(string group) => new InputBinding { groups = group };

        /// <summary>Whether this binding matches every field the mask sets (groups: any shared group).</summary>
        public bool Matches(InputBinding binding)
        {
            if (path != null && path != binding.path) return false;
            if (action != null && action != binding.action) return false;
            if (name != null && name != binding.name) return false;
            if (groups != null)
            {
                var mine = Split(groups);
                if (!Split(binding.groups).Any(g => mine.Contains(g, StringComparer.OrdinalIgnoreCase))) return false;
            }
            return true;
        }
        private static string[] Split(string s) => (s ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries);

        internal void Parse(out string device, out string control)
        {
            string p = path ?? "";
            int close = p.StartsWith("<") ? p.IndexOf('>') : -1;
            device = close > 0 ? p.Substring(1, close - 1) : null;
            control = close > 0 ? p.Substring(close + 1).TrimStart('/') : p;
        }

        public string ToDisplayString(DisplayStringOptions options = 0)
        {
            Parse(out string device, out string control);
            string shown = control.Length > 0 ? char.ToUpperInvariant(control[0]) + control.Substring(1) : control;
            return (options & DisplayStringOptions.DontOmitDevice) != 0 && device != null ? $"{shown} [{device}]" : shown;
        }
        public override string ToString() => $"{action}:{path}";
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            private readonly object m_Value;
            internal CallbackContext(InputAction action, InputActionPhase phase, object value) { this.action = action; this.phase = phase; m_Value = value; }
            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public bool started => phase == InputActionPhase.Started;
            public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(m_Value);
            public override string ToString() => $"{{ action={action?.name} phase={phase} value={m_Value} }}";
        }

        private readonly List<InputBinding> m_Bindings = new List<InputBinding>();
        private object m_Value;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name; this.type = type;
            if (binding != null) AddBinding(binding);
        }

        public string name { get; }
        public InputActionType type { get; }
        public Guid id { get; } = Guid.NewGuid();
        public InputActionMap actionMap { get; internal set; }
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
        public bool inProgress => phase == InputActionPhase.Started || phase == InputActionPhase.Performed;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void AddBinding(string path, string interactions = null, string processors = null, string groups = null) =>
            m_Bindings.Add(new InputBinding(path, name, groups));

        public void Enable() { if (enabled) return; enabled = true; phase = InputActionPhase.Waiting; }
        public void Disable()
        {
            if (!enabled) return;
            if (inProgress) { m_Value = null; Raise(InputActionPhase.Canceled); }
            enabled = false; phase = InputActionPhase.Disabled;
        }

        /// <summary>Index of the first binding the mask matches, or -1.</summary>
        public int GetBindingIndex(InputBinding bindingMask) => m_Bindings.FindIndex(b => bindingMask.Matches(b));

        public string GetBindingDisplayString(int bindingIndex, out string deviceLayoutName, out string controlPath,
            InputBinding.DisplayStringOptions options = 0)
        {
            var b = m_Bindings[bindingIndex];
            b.Parse(out deviceLayoutName, out controlPath);
            return b.ToDisplayString(options);
        }

        #region Host-driven input (stand-in)
        public bool Press(object value = null)
        {
            if (!enabled) return false;
            m_Value = value ?? 1f;
            if (type != InputActionType.PassThrough && phase == InputActionPhase.Waiting) Raise(InputActionPhase.Started);
            Raise(InputActionPhase.Performed);
            return true;
        }
        public bool Release()
        {
            if (!enabled) return false;
            m_Value = null;
            if (type != InputActionType.PassThrough && inProgress) Raise(InputActionPhase.Canceled);
            phase = InputActionPhase.Waiting;
            return true;
        }
        public bool Fire(object value = null) => Press(value) && (type == InputActionType.PassThrough || Release());
        #endregion

        private void Raise(InputActionPhase p)
        {
            phase = p;
            var ctx = new CallbackContext(this, p, m_Value);
            (p == InputActionPhase.Started ? started : p == InputActionPhase.Performed ? performed : canceled)?.Invoke(ctx);
            actionMap?.Triggered(ctx);
        }

        internal static T Convert<T>(object v) where T : struct
        {
            if (v == null) return default;
            if (v is T t) return t;
            if (v is bool b) v = b ? 1f : 0f;
            if (typeof(T) == typeof(bool)) return (T)(object)(System.Convert.ToSingle(v) >= 0.5f);
            if (typeof(T) == typeof(Vector2) && v is Vector3 v3) return (T)(object)(Vector2)v3;
            return (T)System.Convert.ChangeType(v, typeof(T));
        }
        public override string ToString() => actionMap != null ? $"{actionMap.name}/{name}" : name;
    }

    public class InputActionMap
    {
        private readonly List<InputAction> m_Actions = new List<InputAction>();
        public InputActionMap(string name = null) { this.name = name; }
        public string name { get; }
        public event Action<InputAction.CallbackContext> actionTriggered;

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            var a = new InputAction(name, type) { actionMap = this };
            if (binding != null) a.AddBinding(binding);
            m_Actions.Add(a);
            return a;
        }
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            var a = m_Actions.FirstOrDefault(x => string.Equals(x.name, actionNameOrId, StringComparison.OrdinalIgnoreCase) || x.id.ToString() == actionNameOrId);
            if (a == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in map '{name}'");
            return a;
        }
        public void Enable() { foreach (var a in m_Actions) a.Enable(); }
        public void Disable() { foreach (var a in m_Actions) a.Disable(); }
        internal void Triggered(InputAction.CallbackContext ctx) => actionTriggered?.Invoke(ctx);
    }

    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> m_ActionMaps = new List<InputActionMap>();
        public IReadOnlyList<InputActionMap> actionMaps => m_ActionMaps;

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            var m = m_ActionMaps.FirstOrDefault(x => string.Equals(x.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (m == null && throwIfNotFound) throw new ArgumentException($"No action map '{nameOrId}' in asset '{name}'");
            return m;
        }
        /// <summary>"Map/Action" or just an action name (first map that has it).</summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            int slash = actionNameOrId.IndexOf('/');
            var a = slash >= 0
                ? FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1))
                : m_ActionMaps.Select(m => m.FindAction(actionNameOrId)).FirstOrDefault(x => x != null);
            if (a == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in asset '{name}'");
            return a;
        }
    }

    /// <summary>Names one action of an asset ("Map/Action"), or holds the action it was made from.</summary>
    public class InputActionReference : ScriptableObject
    {
        [SerializeField] private InputActionAsset m_Asset;
        [SerializeField] private string m_ActionId;
        private InputAction m_Action;
        public InputAction action => m_Action ??= m_Asset != null && m_ActionId != null ? m_Asset.FindAction(m_ActionId) : null;
    }

    public enum PlayerNotifications { InvokeUnityEvents = 2, InvokeCSharpEvents = 3 }

    /// <summary>Enables its asset's default map while enabled and routes action callbacks to its events.</summary>
    public class PlayerInput : MonoBehaviour
    {
        [Serializable]
        public class ActionEvent : UnityEvent<InputAction.CallbackContext>
        {
            [SerializeField] private string m_ActionName;
            public ActionEvent() { }
            // "Map/Action" (or just the action's name)
            internal bool For(InputAction a) => m_ActionName == a.ToString() || m_ActionName == a.name;
        }

        [SerializeField] private InputActionAsset m_Actions;
        [SerializeField] private string m_DefaultControlScheme;
        [SerializeField] private string m_DefaultActionMap;
        [SerializeField] private PlayerNotifications m_NotificationBehavior = PlayerNotifications.InvokeUnityEvents;
        [SerializeField] private List<ActionEvent> m_ActionEvents = new List<ActionEvent>();
        [NonSerialized] private InputActionMap m_CurrentActionMap;
        [NonSerialized] private bool m_Listening;

        public string currentControlScheme => m_DefaultControlScheme;
        public event Action<InputAction.CallbackContext> onActionTriggered;

        private void OnEnable()
        {
            Hook();
            if (m_CurrentActionMap == null && m_Actions != null)
                m_CurrentActionMap = !string.IsNullOrEmpty(m_DefaultActionMap) ? m_Actions.FindActionMap(m_DefaultActionMap) : m_Actions.actionMaps.FirstOrDefault();
            m_CurrentActionMap?.Enable();
        }
        private void OnDisable() { m_CurrentActionMap?.Disable(); Unhook(); }

        private void Hook()
        {
            if (m_Listening || m_Actions == null) return;
            foreach (var m in m_Actions.actionMaps) m.actionTriggered += Route;
            m_Listening = true;
        }
        private void Unhook()
        {
            if (!m_Listening || m_Actions == null) return;
            foreach (var m in m_Actions.actionMaps) m.actionTriggered -= Route;
            m_Listening = false;
        }
        private void Route(InputAction.CallbackContext ctx)
        {
            if (m_NotificationBehavior == PlayerNotifications.InvokeCSharpEvents) { onActionTriggered?.Invoke(ctx); return; }
            foreach (var e in m_ActionEvents.ToArray()) if (e != null && e.For(ctx.action)) e.Invoke(ctx);
        }
    }
}
