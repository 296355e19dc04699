// Stand-in for Unity's asset loading and serializer: Resources reads JSON asset files, SerializedFields sets fields by name, Instantiate copies objects.
#pragma warning disable SYSLIB0050 // FieldAttributes.NotSerialized marks [NonSerialized] fields, as Unity reads it
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Assets are JSON files at &lt;AppContext.BaseDirectory&gt;/Resources/&lt;path&gt;.json, one a file:
    /// ScriptableObject <c>{ "$type": "Class", "field": value, ... }</c>;
    /// prefab <c>{ "$type": "GameObject", "name": "", "active": true, "components": [ { "$type": "X", ... } ], "children": [ ... ] }</c>.
    /// A UnityEngine.Object field takes a string: the Resources path of another asset, or "#Child/Path" (an object inside the same prefab, "#" its root).
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            if (!s_cache.TryGetValue(path, out var asset))
            {
                var file = FindFile(path + ".json");
                if (file == null) return null;
                try
                {
                    using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                        asset = SerializedFields.ReadAsset(doc.RootElement, systemTypeInstance, Path.GetFileName(path), a => s_cache[path] = a);
                }
                catch (Exception e) { Debug.LogError($"Resources.Load(\"{path}\"): {e.Message}"); return null; }
            }
            // In this stub each path holds a single asset, and it is cached under the path alone.
            // A request for another type gets a component of that prefab or null (see Adapt).
            // Unity can instead hold several assets at one path and picks the one of the requested
            // type.
            return Adapt(asset, systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var dir = Path.Combine(Root, Normalize(path));
            // Only a folder path yields anything here. A path naming a single asset file gives an
            // empty array, unlike Unity, which returns that asset.
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.GetRelativePath(Root, f).Replace('\\', '/')[..^5], systemTypeInstance))
                .Where(o => o != null).ToArray();
        }

        internal static void ClearCache() => s_cache.Clear();

        // Resources paths ignore case, as in Unity's players.
        static string FindFile(string relative)
        {
            var path = Path.Combine(Root, relative);
            if (File.Exists(path)) return path;
            path = Root;
            var parts = relative.Split('/');
            for (int i = 0; i < parts.Length && path != null; i++)
            {
                if (!Directory.Exists(path)) return null;
                path = (i == parts.Length - 1 ? Directory.GetFiles(path) : Directory.GetDirectories(path))
                    .FirstOrDefault(p => string.Equals(Path.GetFileName(p), parts[i], StringComparison.OrdinalIgnoreCase));
            }
            return path;
        }
        static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim().Trim('/');

        // A prefab answers a request for one of its components, as Unity's loader does.
        internal static Object Adapt(Object asset, Type type)
        {
            if (asset == null || type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) return go.GetComponent(type);
            return null;
        }

        // A blank, named stand-in for art (sprites, clips, materials...) no file describes.
        internal static Object Placeholder(string path, Type type)
        {
            if (type.IsAbstract || type == typeof(Object)) return null;
            var key = "art:" + type.FullName + ":" + path;
            if (s_cache.TryGetValue(key, out var art)) return art;
            art = (Object)SerializedFields.New(type);
            art.m_name = Path.GetFileName(path);
            return s_cache[key] = art;
        }
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>The serializer's field setter: sets a serialized field (public or [SerializeField], inherited too) by name, converting the value to its type.</summary>
    public static class SerializedFields
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static bool s_gameLoaded;

        /// <summary>Sets target's field (or, failing that, settable property) named field. value may be a CLR value, a JsonElement or, for object fields, a Resources path.</summary>
        public static void Set(object target, string field, object value) => Set(target, field, value, null);

        /// <summary>Reads target's field (or property) named field, as Set finds it.</summary>
        public static object Get(object target, string field)
        {
            var f = FindField(target.GetType(), field);
            if (f != null) return f.GetValue(target);
            var p = FindProperty(target.GetType(), field);
            if (p != null && p.CanRead) return p.GetValue(target);
            throw new ArgumentException($"{target.GetType().Name} has no field '{field}'.");
        }

        internal static void Set(object target, string name, object value, GameObject prefabRoot)
        {
            var type = target.GetType();
            var f = FindField(type, name);
            if (f != null) { f.SetValue(target, Convert(value, f.FieldType, prefabRoot)); return; }
            var p = FindProperty(type, name);
            if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, prefabRoot)); return; }
            throw new ArgumentException($"{type.Name} has no serialized field '{name}'.");
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var p = t.GetProperty(name, Inst);
                if (p != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        internal static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var f = t.GetField(name, Inst) ?? t.GetField($"<{name}>k__BackingField", Inst);
                if (f != null && !f.IsStatic) return f;
            }
            return null;
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static readonly Dictionary<Assembly, bool> s_game = new Dictionary<Assembly, bool>();

        // The game's own types (and the host's) follow Unity's serialization rules; the stand-ins' own types (UI, TMP...) keep all their state.
        internal static bool IsGameType(Type t)
        {
            var asm = t.Assembly;
            if (!s_game.TryGetValue(asm, out var game))
                s_game[asm] = game = asm.GetName().Name == "Assembly-CSharp" || asm.GetReferencedAssemblies().Any(r => r.Name == "Assembly-CSharp");
            return game;
        }

        // As Unity's serializer leaves them: serialized strings, arrays, lists and [Serializable] objects are never null.
        internal static void InitDefaults(object target, int depth = 0)
        {
            for (var t = target.GetType(); t != null && t != typeof(object) && IsGameType(t); t = t.BaseType)
                foreach (var f in t.GetFields(Inst))
                {
                    if (!IsSerialized(f) || f.GetValue(target) != null) continue;
                    var ft = f.FieldType;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (depth < 7 && ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                             && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        v = Activator.CreateInstance(ft);
                        InitDefaults(v, depth + 1);
                    }
                    if (v != null) f.SetValue(target, v);
                }
        }

        internal static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        public static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (s_types.TryGetValue(name, out var found)) return found;
            if (!s_gameLoaded) { s_gameLoaded = true; try { Assembly.Load("Assembly-CSharp"); } catch { } }
            var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); }
            }).ToArray();
            found = all.FirstOrDefault(t => t.FullName == name)
                    ?? all.Where(t => t.Name == name || t.FullName != null && t.FullName.Replace('+', '.').EndsWith("." + name))
                          .OrderBy(t => t.Assembly.GetName().Name == "Assembly-CSharp" ? 0 : 1).FirstOrDefault();
            if (found != null) s_types[name] = found;
            return found;
        }

        #region Reading assets
        internal static Object ReadAsset(JsonElement e, Type requested, string name, Action<Object> register)
        {
            Type type = requested;
            if (e.TryGetProperty("$type", out var tn)) type = FindType(tn.GetString()) ?? throw new ArgumentException($"Unknown asset type '{tn.GetString()}'.");
            else if (e.TryGetProperty("components", out _) || e.TryGetProperty("children", out _) || typeof(Component).IsAssignableFrom(type)) type = typeof(GameObject);
            if (type == typeof(GameObject)) return ReadPrefab(e, name, register);
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) throw new ArgumentException($"Asset '{name}' needs a \"$type\".");
            var asset = (Object)New(type);
            InitDefaults(asset);
            asset.m_name = name;
            register?.Invoke(asset);
            Fill(asset, e, null);
            (asset as ScriptableObject)?.Loaded();
            return asset;
        }

        static GameObject ReadPrefab(JsonElement e, string name, Action<Object> register)
        {
            var filled = new List<(object, JsonElement)>();
            GameObject root = null;
            EngineLoop.BuildPrefab(() => root = ReadObject(e, null, name, filled, register));
            foreach (var (target, json) in filled) Fill(target, json, root);
            return root;
        }

        static GameObject ReadObject(JsonElement e, Transform parent, string name, List<(object, JsonElement)> filled, Action<Object> register)
        {
            var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : name);
            register?.Invoke(go);
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("active", out var a)) go.m_activeSelf = a.GetBoolean();
            if (e.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("layer", out var layer)) go.layer = layer.GetInt32();
            if (e.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    var tn = c.GetProperty("$type").GetString();
                    var type = FindType(tn) ?? throw new ArgumentException($"Unknown component type '{tn}'.");
                    filled.Add((go.AddComponent(type), c));
                }
            if (e.TryGetProperty("children", out var children))
                foreach (var c in children.EnumerateArray()) ReadObject(c, go.transform, "GameObject", filled, null);
            return go;
        }

        static void Fill(object target, JsonElement e, GameObject prefabRoot)
        {
            foreach (var p in e.EnumerateObject())
            {
                if (p.Name.StartsWith("$")) continue;
                if (p.Name == "name" && target is Object o && FindField(target.GetType(), "name") == null) { o.m_name = p.Value.GetString(); continue; }
                try { Set(target, p.Name, p.Value, prefabRoot); }
                catch (Exception ex) { Debug.LogWarning($"Asset field {target.GetType().Name}.{p.Name}: {ex.Message}"); }
            }
        }
        #endregion

        #region Conversion
        internal static object Convert(object value, Type t, GameObject prefabRoot)
        {
            if (value is JsonElement je) return FromJson(je, t, prefabRoot);
            if (value == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(value)) return value;
            var nt = Nullable.GetUnderlyingType(t);
            if (nt != null) return Convert(value, nt, prefabRoot);
            if (value is string s && typeof(Object).IsAssignableFrom(t)) return Reference(s, t, prefabRoot);
            if (value is GameObject go && typeof(Component).IsAssignableFrom(t)) return go.GetComponent(t);
            if (value is Component c && t == typeof(GameObject)) return c.gameObject;
            if (t.IsEnum) return value is string es ? Enum.Parse(t, es, true) : Enum.ToObject(t, value);
            if (value is IConvertible && (t.IsPrimitive || t == typeof(decimal) || t == typeof(string))) return System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            var elem = ElementType(t);
            if (elem != null && value is IEnumerable items && !(value is string))
                return MakeCollection(t, elem, items.Cast<object>().Select(i => Convert(i, elem, prefabRoot)).ToList());
            throw new ArgumentException($"Can't convert {value.GetType().Name} to {t.Name}.");
        }

        static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static object MakeCollection(Type t, Type elem, List<object> items)
        {
            if (t.IsArray)
            {
                var arr = Array.CreateInstance(elem, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                return arr;
            }
            var list = (IList)Activator.CreateInstance(t);
            foreach (var i in items) list.Add(i);
            return list;
        }

        static object FromJson(JsonElement e, Type t, GameObject prefabRoot)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (e.ValueKind == JsonValueKind.String) return System.Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture);
                return e.TryGetInt64(out var l) ? System.Convert.ChangeType(l, t) : System.Convert.ChangeType(e.GetDouble(), t);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (e.ValueKind == JsonValueKind.String) return Reference(e.GetString(), t, prefabRoot);
                return Resources.Adapt(ReadAsset(e, t, "", null), t);
            }
            var elem = ElementType(t);
            if (elem != null)
                return MakeCollection(t, elem, e.EnumerateArray().Select(i => FromJson(i, elem, prefabRoot)).ToList());
            if (t == typeof(object))
                return e.ValueKind == JsonValueKind.Number ? e.GetDouble() : e.ValueKind == JsonValueKind.String ? e.GetString() : (object)(e.ValueKind == JsonValueKind.True);
            if (e.ValueKind == JsonValueKind.Array)
            {
                // a struct given as [x, y, z]: its public fields in order
                var box = New(t);
                var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
                int i = 0;
                foreach (var item in e.EnumerateArray()) if (i < fields.Length) { fields[i].SetValue(box, FromJson(item, fields[i].FieldType, prefabRoot)); i++; }
                return box;
            }
            if (e.TryGetProperty("$type", out var tn))
                t = FindType(tn.GetString()) ?? throw new ArgumentException($"Unknown type '{tn.GetString()}'.");
            var obj = New(t);
            if (!t.IsValueType) InitDefaults(obj);
            // A Color object that omits "a" reads as opaque, and a Quaternion that omits "w" gets
            // w = 1. In Unity, new Color() and new Quaternion() are all zeros.
            if (t.FullName == "UnityEngine.Color") t.GetField("a").SetValue(obj, 1f);
            if (t.FullName == "UnityEngine.Quaternion") t.GetField("w").SetValue(obj, 1f);
            Fill(obj, e, prefabRoot);
            return obj;
        }

        // A reference to another asset (its Resources path), or "#path" to an object inside the prefab being read.
        static Object Reference(string s, Type t, GameObject prefabRoot)
        {
            if (string.IsNullOrEmpty(s)) return null;
            if (s.StartsWith("#") && prefabRoot != null)
            {
                var tr = s.Length == 1 ? prefabRoot.transform : prefabRoot.transform.Find(s.Substring(1));
                if (tr == null) throw new ArgumentException($"No object '{s}' in prefab '{prefabRoot.name}'.");
                return Resources.Adapt(tr.gameObject, t);
            }
            var asset = Resources.Load(s, t);
            if (asset != null) return asset;
            if (!typeof(ScriptableObject).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
                return Resources.Placeholder(s, t);
            throw new ArgumentException($"No asset '{s}' of type {t.Name} in Resources.");
        }
        #endregion
    }
}

namespace UnityEngine
{
    // Instantiate: copies a GameObject hierarchy (or an asset), its components' serialized fields, references inside the copy remapped.
    internal static class Cloner
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Skip = new object();

        public static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("Instantiate was given no object to copy");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)SerializedFields.New(original.GetType());
                SerializedFields.InitDefaults(copy);
                CopyFields(original, copy, map, 0);
                copy.m_name = original.m_name + "(Clone)";
                (copy as ScriptableObject)?.Loaded();
                return copy;
            }
            GameObject clone = null;
            EngineLoop.Build(() =>
            {
                clone = CloneTree(srcGo, map);
                clone.m_name = srcGo.m_name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map, 0);
                if (parent == null) { clone.transform.position = srcGo.transform.position; clone.transform.rotation = srcGo.transform.rotation; }
                else
                {
                    clone.transform.SetParent(parent, false);
                    if (worldStays) { clone.transform.position = srcGo.transform.position; clone.transform.rotation = srcGo.transform.rotation; }
                }
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            });
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_name) { tag = src.tag, layer = src.layer };
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            var st = src.transform;
            var dt = st is RectTransform ? go.transform.ToRect() : go.transform;
            map[st] = dt;
            if (st is RectTransform sr && dt is RectTransform dr)
            {
                dr.m_anchoredPosition = sr.m_anchoredPosition; dr.m_sizeDelta = sr.m_sizeDelta; dr.m_z = sr.m_z;
                dr.m_anchorMin = sr.m_anchorMin; dr.m_anchorMax = sr.m_anchorMax; dr.m_pivot = sr.m_pivot;
            }
            else dt.m_localPosition = st.m_localPosition;
            dt.m_localRotation = st.m_localRotation;
            dt.m_localScale = st.m_localScale;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = go.AddRaw(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                map[c] = copy;
                EngineLoop.Activate(copy);
            }
            foreach (var child in st.m_children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.m_parent = dt;
                dt.m_children.Add(cc.transform);
            }
            return go;
        }

        static bool IsEngineType(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);

        static bool IsBcl(Type t)
        {
            var n = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard" || n == "mscorlib";
        }

        // Delegates (a UnityEvent's runtime listeners) are not copied; a UnityEvent's persistent calls are.
        static bool IsEvent(Type t) => typeof(Delegate).IsAssignableFrom(t);

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
            {
                bool game = SerializedFields.IsGameType(t);
                foreach (var f in t.GetFields(Inst))
                {
                    if (f.IsStatic || (f.Attributes & FieldAttributes.NotSerialized) != 0 || (game && !SerializedFields.IsSerialized(f))) continue;
                    if (IsEvent(f.FieldType)) continue;
                    var v = CopyValue(f.GetValue(src), map, depth, game);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth, bool game)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (IsEvent(t) || depth > 10) return Skip;
            if (t.IsArray)
            {
                var src = (Array)v;
                var arr = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) { var e = CopyValue(src.GetValue(i), map, depth + 1, game); if (e == Skip) return Skip; arr.SetValue(e, i); }
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var i in (IList)v) { var e = CopyValue(i, map, depth + 1, game); if (e == Skip) return Skip; list.Add(e); }
                return list;
            }
            if (IsBcl(t)) return Skip;
            if (t.IsDefined(typeof(SerializableAttribute), false) || !game && !SerializedFields.IsGameType(t))
            {
                var copy = SerializedFields.New(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }
}
