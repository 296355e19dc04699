// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour: the component hierarchy, activation and the script lifecycle hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;      // a prefab asset: never awake, never in a scene
        internal Scene m_scene;       // kept on root objects

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            m_isAsset = EngineLoop.s_assetDepth > 0;
            m_transform = (Transform)Component.Create(typeof(Transform), this);
            m_components.Add(m_transform);
            if (!m_isAsset) { m_scene = SceneManager.s_activeScene; EngineLoop.s_objects.Add(this); }
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => !m_destroyed && m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);
        internal bool IsLive => activeInHierarchy && !m_isAsset;
        /// <summary>
        /// Any string is taken, and CompareTag is plain string equality, so an unknown tag simply
        /// never matches. Unity reports an error for a tag not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here. Unity rejects layers outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        public bool CompareTag(string tag) => this.tag == tag;
        public Scene scene => m_transform.root.gameObject.m_scene;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = IsLive;
            m_activeSelf = value;
            if (IsLive != was) EngineLoop.ActivationChanged(this, !was);
        }

        #region Components
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return componentType == typeof(RectTransform) ? m_transform.ToRect() : m_transform;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.requiredType) == null) AddComponent(req.requiredType);
            var c = AddRaw(componentType);
            EngineLoop.Activate(c);
            return c;
        }

        internal Component AddRaw(Type type)
        {
            var c = Component.Create(type, this);
            m_components.Add(c);
            if (c is MonoBehaviour mb && !m_isAsset) EngineLoop.s_behaviours.Add(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
        public T[] GetComponents<T>() => m_components.Where(c => c is T && !c.m_destroyed).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => InParents(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => InParents(typeof(T), includeInactive).Cast<T>().ToArray();

        bool ActiveInTree => m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.ActiveInTree);

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !ActiveInTree) yield break;
            foreach (var c in GetComponents(type)) yield return c;
            foreach (var child in m_transform.m_children.ToArray())
                foreach (var c in child.gameObject.InChildren(type, includeInactive)) yield return c;
        }

        IEnumerable<Component> InParents(Type type, bool includeInactive)
        {
            for (var t = m_transform; t != null; t = t.m_parent)
                if (includeInactive || t.gameObject.ActiveInTree)
                    foreach (var c in t.gameObject.GetComponents(type)) yield return c;
        }
        #endregion

    }

    public class Component : Object
    {
        [ThreadStatic] static GameObject s_constructing;
        internal GameObject m_gameObject;

        protected Component() { m_gameObject = s_constructing; }

        internal static Component Create(Type type, GameObject go)
        {
            var prev = s_constructing;
            s_constructing = go;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                c.m_gameObject = go;
                Serialization.SerializedFields.InitDefaults(c);
                return c;
            }
            finally { s_constructing = prev; }
        }

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.m_transform;
        public bool CompareTag(string tag) => m_gameObject.CompareTag(tag);
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => m_gameObject.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_gameObject.GetComponentsInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb) EngineLoop.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled => m_enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_enabledState, m_started, m_ended;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);

    }

    // The lifecycle methods a script declares (private ones too, base classes included), found once per type.
    internal sealed class Hooks
    {
        static readonly Dictionary<Type, Hooks> s_cache = new Dictionary<Type, Hooks>();
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;

        public static Hooks Of(Type t)
        {
            if (s_cache.TryGetValue(t, out var h)) return h;
            h = new Hooks
            {
                Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), Start = Find(t, "Start"), Update = Find(t, "Update"),
                LateUpdate = Find(t, "LateUpdate"), FixedUpdate = Find(t, "FixedUpdate"), OnDisable = Find(t, "OnDisable"), OnDestroy = Find(t, "OnDestroy"),
            };
            return s_cache[t] = h;
        }

        public static MethodInfo Find(Type t, string name, Type[] args = null)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args ?? Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }
    }
}
