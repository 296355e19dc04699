// The host's scene kit: builds scene objects in code, as a scene file would hold them. Each scene names its
// objects and sets their serialized fields by name (as Unity's serializer does); a field a scene would simply
// fill with one object of its type is made generically (Wire).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class SceneKit
{
    const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // One object of each type a scene holds (a scene's references point at the object it has, not at new ones).
    static readonly Dictionary<Type, Object> s_sceneObjects = new Dictionary<Type, Object>();
    // Data assets (ScriptableObjects) are shared by every scene, as Unity's assets are, until the engine is reset.
    static readonly Dictionary<Type, Object> s_assets = new Dictionary<Type, Object>();

    static SceneKit() { EngineLoop.OnReset += s_assets.Clear; }

    /// <summary>The data asset of type T the scenes share: the file "Scenes/TypeName" under Resources, or a new one.</summary>
    public static T Asset<T>() where T : ScriptableObject => (T)Asset(typeof(T), 0);

    static Object Asset(Type type, int depth)
    {
        if (s_assets.TryGetValue(type, out var known) && known != null) return known;
        var so = Resources.Load("Scenes/" + type.Name, type);
        if (so == null) { so = ScriptableObject.CreateInstance(type); s_assets[type] = so; Wire(so, depth + 1); }
        return s_assets[type] = so;
    }

    /// <summary>Starts a new scene's objects (called by the scene builder before a scene is made).</summary>
    public static void NewScene()
    {
        s_sceneObjects.Clear();
        Make<EventSystem>("EventSystem");
    }

    /// <summary>A new GameObject holding T, its empty serialized references filled generically.</summary>
    public static T Make<T>(string name, Transform parent = null) where T : Component => (T)Make(typeof(T), name, parent);

    public static Component Make(Type type, string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        var c = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
        if (!s_sceneObjects.ContainsKey(type)) s_sceneObjects[type] = c;
        Wire(c);
        return c;
    }

    /// <summary>The scene's one object of type T, made if the scene has none yet.</summary>
    public static T One<T>(string name = null) where T : Component =>
        s_sceneObjects.TryGetValue(typeof(T), out var o) && o != null ? (T)o : Make<T>(name ?? typeof(T).Name);

    /// <summary>Sets a serialized field by name, as the scene file would.</summary>
    public static void Set(object target, string field, object value) => SerializedFields.Set(target, field, value);

    public static object Get(object target, string field) => SerializedFields.Get(target, field);

    /// <summary>A button with a label, whose onClick calls the handler the scene names.</summary>
    public static Button Button(string label, Transform parent, Action onClick = null)
    {
        var button = Make<Button>(label, parent);
        Make<Text>("Label", button.transform).text = label;
        if (onClick != null) button.onClick.AddListener(() => onClick());
        return button;
    }

    /// <summary>An EventTrigger entry on target, whose pointer event calls the handler the scene names.</summary>
    public static void OnPointer(Component target, EventTriggerType type, Action call)
    {
        var trigger = target.GetComponent<EventTrigger>() ?? target.gameObject.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(_ => call());
        trigger.triggers.Add(entry);
    }

    /// <summary>Fills the empty serialized references of target: components (one of each type in the scene, or a new
    /// child), GameObjects (a new inactive child), ScriptableObjects (the data file "Scenes/TypeName" under Resources,
    /// or a new instance). Prefab fields get a prefab asset that never wakes.</summary>
    public static void Wire(object target, int depth = 0)
    {
        if (depth > 8) return;
        var owner = (target as Component)?.transform;
        for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
        {
            if (t.Assembly.GetName().Name != "Assembly-CSharp") break;
            foreach (var f in t.GetFields(Inst))
            {
                if (f.IsStatic || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                var ft = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(ft)) continue;
                if (ft.IsAbstract && (ft = Concrete(ft)) == null) continue;
                var current = f.GetValue(target) as Object;
                if (current != null) continue;
                var value = MakeFor(ft, f.Name, owner, depth);
                if (value != null) f.SetValue(target, value);
            }
        }
    }

    // An abstract engine type (TMP_Text, Graphic...) is filled with the plain one a scene would hold; the game's own abstract types are left to the scenes.
    static Type Concrete(Type t) => t.Assembly.GetName().Name == "Assembly-CSharp" ? null
        : t.Assembly.GetTypes().FirstOrDefault(x => !x.IsAbstract && t.IsAssignableFrom(x) && x.Name.EndsWith("UGUI")) ?? t.Assembly.GetTypes().FirstOrDefault(x => !x.IsAbstract && t.IsAssignableFrom(x));

    static Object MakeFor(Type ft, string field, Transform owner, int depth)
    {
        bool prefab = field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
        string name = field.TrimStart('_');
        if (typeof(ScriptableObject).IsAssignableFrom(ft)) return Asset(ft, depth);
        if (ft == typeof(GameObject))
        {
            if (prefab) return EngineLoop.BuildPrefab(() => new GameObject(name));
            var go = new GameObject(name);
            go.transform.SetParent(owner, false);
            go.SetActive(false);
            return go;
        }
        if (typeof(Component).IsAssignableFrom(ft) && ft != typeof(Transform) && ft != typeof(RectTransform))
        {
            if (prefab)
                return EngineLoop.BuildPrefab(() => { var go = new GameObject(name); var c = go.AddComponent(ft); Wire(c, depth + 1); return go; }).GetComponent(ft);
            // The game's managers are one a scene; UI pieces (sliders, texts, images...) are one a field.
            bool shared = ft.Assembly.GetName().Name == "Assembly-CSharp";
            if (shared && s_sceneObjects.TryGetValue(ft, out var known) && known != null) return known;
            var made = new GameObject(name);
            made.transform.SetParent(owner, false);
            var comp = made.AddComponent(ft);
            if (shared) s_sceneObjects[ft] = comp;
            Wire(comp, depth + 1);
            return comp;
        }
        if (ft == typeof(Transform) || ft == typeof(RectTransform))
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner, false);
            return ft == typeof(RectTransform) ? go.AddComponent<RectTransform>() : go.transform;
        }
        return null;
    }

    /// <summary>The active objects of the loaded scenes, parents first.</summary>
    public static IEnumerable<GameObject> ActiveObjects() =>
        Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.activeInHierarchy);
}

// Nothing is drawn: a label shows the name of the sprite an image or renderer holds (a card's sign, a character).
public class SpriteName : MonoBehaviour
{
    public Image Image;
    public SpriteRenderer Renderer;
    public bool NamesParent; // the parent (a loot entry made from a template) goes by the sprite's name too
    public bool WithPlace; // the label starts with its parent's name (a slot in a bar), as the place the sprite is drawn at
    void Update()
    {
        var sprite = Image != null ? (Image.gameObject.activeInHierarchy && Image.enabled ? Image.sprite : null) : Renderer != null && Renderer.enabled ? Renderer.sprite : null;
        (GetComponent<Text>() ?? gameObject.AddComponent<Text>()).text = sprite == null ? "" : WithPlace ? transform.parent.name + " " + sprite.name : sprite.name;
        if (NamesParent && sprite != null) transform.parent.name = sprite.name;
    }
}
