// Stand-in for Unity's Animator, animator controllers and legacy Animation: parameters are kept, states change by the
// controller's transitions (checked when a parameter is set or the state is read) and by Play; clips only have a length.
// Stand-in data: a RuntimeAnimatorController lists its `parameters`, `states` (the first is the default) and
// `transitions` (Unity keeps these in the editor-only AnimatorController); the host or a data file fills them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name = "";
        public AnimatorControllerParameterType type = AnimatorControllerParameterType.Bool;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length = 1f;
        public AnimationClip() { }
        /// <summary>
        /// The length can be set here. In Unity it is read-only and comes from the clip's curves.
        /// </summary>
        public float length { get => m_Length; set => m_Length = value; }
    }

    public class RuntimeAnimatorController : Object
    {
        [Serializable] public class State { public string name = ""; public AnimationClip clip; }
        /// <summary>From state `from` ("" = any state) to `to` when `parameter` ("" = none) equals `value`
        /// (bools/triggers as 1/0) and, if hasExitTime, the current state's clip has played once.</summary>
        [Serializable] public class Transition { public string from = "", to = "", parameter = ""; public float value = 1f; public bool hasExitTime; }

        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        public State[] states = new State[0];
        public Transition[] transitions = new Transition[0];
        public RuntimeAnimatorController() { }

        internal virtual RuntimeAnimatorController Source => this;
        internal virtual AnimationClip Resolve(AnimationClip clip) => clip;
        public virtual AnimationClip[] animationClips =>
            Source.states.Where(s => s.clip != null).Select(s => Resolve(s.clip)).Distinct().ToArray();
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<AnimationClip, AnimationClip> _overrides = new Dictionary<AnimationClip, AnimationClip>();
        [SerializeField] private RuntimeAnimatorController m_Controller;
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
        internal override RuntimeAnimatorController Source => m_Controller != null ? m_Controller.Source : this;
        internal override AnimationClip Resolve(AnimationClip clip)
        {
            clip = m_Controller != null ? m_Controller.Resolve(clip) : clip;
            return clip != null && _overrides.TryGetValue(clip, out var o) && o != null ? o : clip;
        }
        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (var kv in overrides) if (kv.Key != null) _overrides[kv.Key] = kv.Value;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public int shortNameHash { get; internal set; }
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private float m_Speed = 1f;
        [NonSerialized] private Dictionary<int, float> _values;
        [NonSerialized] private string _state;
        [NonSerialized] private float _stateStart;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; _values = null; _state = null; }
        }
        public AnimatorControllerParameter[] parameters =>
            m_Controller != null ? m_Controller.Source.parameters.ToArray() : new AnimatorControllerParameter[0];

        /// <summary>CRC-32 of the name, as Unity's.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        private Dictionary<int, float> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<int, float>();
                foreach (var p in parameters)
                    _values[p.nameHash] = p.type == AnimatorControllerParameterType.Float ? p.defaultFloat
                        : p.type == AnimatorControllerParameterType.Int ? p.defaultInt : p.defaultBool ? 1f : 0f;
                return _values;
            }
        }
        private float Get(int id) => Values.TryGetValue(id, out var v) ? v : 0f;
        /// <summary>
        /// An id the controller doesn't list is stored here without a message and can then fire
        /// transitions. Unity warns that the parameter does not exist.
        /// </summary>
        private void Set(int id, float v) { Values[id] = v; Evaluate(); }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => Set(id, value ? 1f : 0f);
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Get(id) != 0f;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => Set(id, value);
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => Set(id, 1f);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // layerIndex is ignored here, since every state lives in one layer, whereas Unity
            // reads the state of the given layer.
            Evaluate();
            string n = _state ?? "";
            float len = Length(n);
            return new AnimatorStateInfo
            {
                name = n, shortNameHash = StringToHash(n), fullPathHash = StringToHash("Base Layer." + n),
                length = len, speed = m_Speed, normalizedTime = Elapsed / len
            };
        }

        private RuntimeAnimatorController.State[] States =>
            m_Controller != null ? m_Controller.Source.states : new RuntimeAnimatorController.State[0];
        private float Elapsed => (Time.time - _stateStart) * m_Speed;
        private float Length(string state)
        {
            var clip = States.FirstOrDefault(s => s.name == state)?.clip;
            clip = clip != null ? m_Controller.Resolve(clip) : null;
            return clip != null && clip.length > 0f ? clip.length : 1f;
        }
        private void Enter(string state, float normalizedTime = 0f)
        {
            _state = state;
            _stateStart = Time.time - normalizedTime * Length(state) / (m_Speed != 0f ? m_Speed : 1f);
        }

        private void Evaluate()
        {
            if (m_Controller == null) return;
            if (_state == null && States.Length > 0) Enter(States[0].name);
            var transitions = m_Controller.Source.transitions;
            for (int guard = 0; guard < 8; guard++)
            {
                // From any state: not back into the current one, unless a trigger asks for it (Unity's "can transition to self").
                var t = transitions.FirstOrDefault(x => (x.from == "" ? x.to != _state || IsTrigger(x.parameter) : x.from == _state) && Holds(x));
                if (t == null) return;
                if (IsTrigger(t.parameter)) Values[StringToHash(t.parameter)] = 0f;
                // The state switches at once, with no crossfade or transition duration as Unity's
                // transitions have.
                Enter(t.to);
            }
        }
        private bool Holds(RuntimeAnimatorController.Transition t) =>
            (string.IsNullOrEmpty(t.parameter) || Get(StringToHash(t.parameter)) == t.value)
            && (!t.hasExitTime || Elapsed >= Length(_state));
        private bool IsTrigger(string p) => !string.IsNullOrEmpty(p) &&
            m_Controller.Source.parameters.Any(x => x.name == p && x.type == AnimatorControllerParameterType.Trigger);
    }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    /// <summary>Legacy Animation: plays its clips one after another over time; isPlaying until the last one has run its length.</summary>
    public class Animation : Behaviour
    {
        [SerializeField] private AnimationClip m_Animation;
        [SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
        private readonly List<AnimationClip> _queue = new List<AnimationClip>();
        [NonSerialized] private AnimationClip _current;
        [NonSerialized] private float _start;

        public bool isPlaying { get { Advance(); return _current != null; } }

        public bool Play() => Begin(m_Animation);
        /// <summary>
        /// The mode argument is ignored and nothing is returned. Unity's PlayQueued applies the
        /// PlayMode and returns an AnimationState for the queued clip.
        /// </summary>
        public void PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            var c = Find(animation);
            if (c == null) return;
            if (queue == QueueMode.PlayNow || !isPlaying) Begin(c); else _queue.Add(c);
        }

        private AnimationClip Find(string name)
        {
            var c = m_Animation != null && m_Animation.name == name ? m_Animation : m_Animations.FirstOrDefault(a => a != null && a.name == name);
            if (c == null) Debug.LogWarning($"Animation on {gameObject.name}: it has no clip {name} to play");
            return c;
        }
        private bool Begin(AnimationClip c)
        {
            _queue.Clear();
            _current = c; _start = Time.time;
            return c != null;
        }
        private void Advance()
        {
            // Every clip ends after one length here, because clips have no wrap mode. In Unity a
            // looping clip would keep isPlaying true.
            while (_current != null && Time.time >= _start + _current.length)
            {
                _start += _current.length;
                _current = _queue.Count > 0 ? _queue[0] : null;
                if (_queue.Count > 0) _queue.RemoveAt(0);
            }
        }
    }
}
