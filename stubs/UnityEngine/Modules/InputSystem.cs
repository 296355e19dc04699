// Stand-in for Unity's Input System (UnityEngine.InputSystem): actions, maps, bindings, references and PlayerInput.
// No devices are read. THE HOST DRIVES INPUT through three stand-in methods on InputAction:
//   Press(value)  - button down / value actuated: `started` (if idle) then `performed` (PassThrough: `performed` only);
//   Release()     - back to rest: `canceled` (Button/Value actions);
//   Fire(value)   - a tap: Press then Release.
// They run callbacks only while the action is enabled (as real input would), and return whether they did.
// PlayerInput only tells its control scheme.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Models input actions as a phase machine that the host drives, raising started, performed and
    /// canceled callbacks. Bindings are matched by masks and shown as display strings, and maps
    /// enable or disable their actions together.
    /// </summary>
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
            // This stub capitalises the first letter of the control path, while Unity takes
            // display names from the device's control layout, so the words can differ.
            string shown = control.Length > 0 ? char.ToUpperInvariant(control[0]) + control.Substring(1) : control;
            return (options & DisplayStringOptions.DontOmitDevice) != 0 && device != null ? $"{shown} [{device}]" : shown;
        }
        public override string ToString() => $"{action}:{path}";
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            private readonly object value;
            internal CallbackContext(InputAction action, InputActionPhase phase, object value) { this.action = action; this.phase = phase; this.value = value; }
            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public bool started => phase == InputActionPhase.Started;
            /// <summary>
            /// Values are converted loosely here (bool to number, between number types, Vector3 to
            /// Vector2), while Unity throws when the requested type does not match the control's
            /// value type.
            /// </summary>
            public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(value);
            public override string ToString() => $"{{ action={action?.name} phase={phase} value={value} }}";
        }

        private readonly List<InputBinding> bindings = new List<InputBinding>();
        private object value;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name; this.type = type;
            if (binding != null) AddBinding(binding);
        }

        public string name { get; }
        public InputActionType type { get; }
        public InputActionMap actionMap { get; internal set; }
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
        public bool inProgress => phase == InputActionPhase.Started || phase == InputActionPhase.Performed;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        /// <summary>
        /// This stub ignores interactions and processors, while Unity stores them on the binding
        /// and applies them to the input.
        /// </summary>
        public void AddBinding(string path, string interactions = null, string processors = null, string groups = null) =>
            bindings.Add(new InputBinding(path, name, groups));

        public void Enable() { if (enabled) return; enabled = true; phase = InputActionPhase.Waiting; }
        public void Disable()
        {
            if (!enabled) return;
            if (inProgress) { value = null; Raise(InputActionPhase.Canceled); }
            enabled = false; phase = InputActionPhase.Disabled;
        }

        /// <summary>Index of the first binding the mask matches, or -1.</summary>
        public int GetBindingIndex(InputBinding bindingMask) => bindings.FindIndex(b => bindingMask.Matches(b));

        public string GetBindingDisplayString(int bindingIndex, out string deviceLayoutName, out string controlPath,
            InputBinding.DisplayStringOptions options = 0)
        {
            var b = bindings[bindingIndex];
            b.Parse(out deviceLayoutName, out controlPath);
            return b.ToDisplayString(options);
        }

        #region Host-driven input (stand-in)
        public bool Press(object value = null)
        {
            if (!enabled) return false;
            this.value = value ?? 1f;
            if (type != InputActionType.PassThrough && phase == InputActionPhase.Waiting) Raise(InputActionPhase.Started);
            Raise(InputActionPhase.Performed);
            return true;
        }
        public bool Release()
        {
            if (!enabled) return false;
            value = null;
            if (type != InputActionType.PassThrough && inProgress) Raise(InputActionPhase.Canceled);
            phase = InputActionPhase.Waiting;
            return true;
        }
        public bool Fire(object value = null) => Press(value) && (type == InputActionType.PassThrough || Release());
        #endregion

        private void Raise(InputActionPhase p)
        {
            phase = p;
            var ctx = new CallbackContext(this, p, value);
            (p == InputActionPhase.Started ? started : p == InputActionPhase.Performed ? performed : canceled)?.Invoke(ctx);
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
        private readonly List<InputAction> actions = new List<InputAction>();
        public InputActionMap(string name = null) { this.name = name; }
        public string name { get; }

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            // This stub accepts any name, while Unity throws on an empty or duplicate name or when
            // the map is enabled.
            var a = new InputAction(name, type) { actionMap = this };
            if (binding != null) a.AddBinding(binding);
            actions.Add(a);
            return a;
        }
        public void Enable() { foreach (var a in actions) a.Enable(); }
        public void Disable() { foreach (var a in actions) a.Disable(); }
    }

    /// <summary>Names one action of an asset; no asset is read here, so it names none.</summary>
    public class InputActionReference : ScriptableObject
    {
        public InputAction action => null;
    }

    /// <summary>Tells the control scheme a scene sets on it.</summary>
    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] private string controlScheme;

        public string currentControlScheme => controlScheme;
    }
}
