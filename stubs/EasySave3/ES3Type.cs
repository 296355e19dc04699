// Stand-in for Easy Save 3's ES3Type family (ES3Types): ES3Type, ES3ObjectType (base of the project's
// ES3UserType_* classes), ES3ArrayType, ES3ReflectedType (primitives, strings, enums, arrays, lists, sets,
// dictionaries, [Serializable] classes by their serialized fields) and the built-in ES3Type_int/float/... instances.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using ES3Internal;

namespace ES3Types
{
    /// <summary>
    /// ES3TypeMgr maps each type to an ES3Type. It registers the built-ins and every concrete
    /// ES3Type with a parameterless constructor found in the loaded assemblies, and falls back to
    /// reflection for any other type. ES3Serializer sends each value through its declared ES3Type
    /// to a JSON node and back, and writes the runtime type as "__type" for derived objects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ES3PropertiesAttribute : Attribute
    {
        public readonly string[] members;
        public ES3PropertiesAttribute(params string[] members) { this.members = members; }
    }

    public abstract class ES3Type
    {
        public Type type;
        public int priority = 0;

        protected ES3Type(Type type)
        {
            this.type = type;
        }

        /// <summary>True when a value of a derived class may stand where this type is declared (saved with its "__type").</summary>
        internal virtual bool IsPolymorphic => false;
        internal abstract object ToNode(object obj);
        internal abstract object FromNode(object node);
    }

    public abstract class ES3ObjectType : ES3Type
    {
        protected ES3ObjectType(Type type) : base(type) { }

        protected abstract void WriteObject(object obj, ES3Writer writer);
        protected abstract object ReadObject<T>(ES3Reader reader);
        protected virtual void ReadObject<T>(ES3Reader reader, object obj) =>
            throw new NotSupportedException("ReadInto is not supported for type " + type);

        internal override bool IsPolymorphic => true;

        internal override object ToNode(object obj)
        {
            var node = new JObj();
            WriteObject(obj, new ES3Writer(node));
            return node;
        }

        internal override object FromNode(object node) =>
            node is JObj o ? ReadObject<object>(new ES3Reader(o)) : throw new FormatException($"Expected an object for {type}");
    }

    public class ES3ArrayType : ES3Type
    {
        private ES3Type _elementType;
        private ES3Type ElementType => _elementType ??= ES3TypeMgr.GetES3Type(type.GetElementType());

        public ES3ArrayType(Type type, ES3Type elementType) : base(type)
        {
            _elementType = elementType;
        }

        internal override object ToNode(object obj) =>
            ((Array)obj).Cast<object>().Select(e => ES3Serializer.ToNode(e, ElementType)).ToList();

        internal override object FromNode(object node)
        {
            var items = node as List<object> ?? throw new FormatException($"Expected an array for {type}");
            var elem = type.GetElementType();
            var array = Array.CreateInstance(elem, items.Count);
            for (int i = 0; i < items.Count; i++) array.SetValue(ES3Serializer.FromNode(items[i], ElementType, elem), i);
            return array;
        }
    }

    /// <summary>Any other type, by reflection: what Easy Save's built-in and reflected types do.</summary>
    public class ES3ReflectedType : ES3Type
    {
        private enum Kind { Primitive, String, Enum, Array, Collection, Dictionary, UnityObject, Object }
        private readonly Kind _kind;
        private readonly Type _elem, _key;

        public ES3ReflectedType(Type type) : base(type)
        {
            if (type == typeof(string)) _kind = Kind.String;
            else if (type.IsEnum) _kind = Kind.Enum;
            else if (type.IsPrimitive || type == typeof(decimal)) _kind = Kind.Primitive;
            else if (type.IsArray) { _kind = Kind.Array; _elem = type.GetElementType(); }
            else if (typeof(UnityEngine.Object).IsAssignableFrom(type)) _kind = Kind.UnityObject;
            else if (GenericArgs(type, typeof(IDictionary<,>)) is Type[] kv) { _kind = Kind.Dictionary; _key = kv[0]; _elem = kv[1]; }
            else if (GenericArgs(type, typeof(IEnumerable<>)) is Type[] e && type.GetMethod("Add", new[] { e[0] }) != null)
            { _kind = Kind.Collection; _elem = e[0]; }
            else _kind = Kind.Object;
        }

        internal override bool IsPolymorphic => _kind == Kind.Object && !type.IsValueType;

        private static Type[] GenericArgs(Type type, Type generic)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == generic) return type.GetGenericArguments();
            var i = type.GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == generic);
            return i?.GetGenericArguments();
        }

        internal override object ToNode(object obj)
        {
            switch (_kind)
            {
                case Kind.String: return (string)obj;
                case Kind.Enum: return new JNum(Convert.ToInt64(obj).ToString(CultureInfo.InvariantCulture));
                case Kind.Primitive:
                    switch (obj)
                    {
                        case bool b: return b;
                        case char c: return c.ToString();
                        case float f: return new JNum(f.ToString("R", CultureInfo.InvariantCulture));
                        case double d: return new JNum(d.ToString("R", CultureInfo.InvariantCulture));
                        default: return new JNum(Convert.ToString(obj, CultureInfo.InvariantCulture));
                    }
                case Kind.Array:
                case Kind.Collection:
                    var elemType = ES3TypeMgr.GetES3Type(_elem);
                    return ((IEnumerable)obj).Cast<object>().Select(e => ES3Serializer.ToNode(e, elemType)).ToList();
                case Kind.Dictionary:
                    var dict = new JObj();
                    var keyType = ES3TypeMgr.GetES3Type(_key);
                    var valueType = ES3TypeMgr.GetES3Type(_elem);
                    foreach (DictionaryEntry entry in (IDictionary)obj)
                    {
                        var k = ES3Serializer.ToNode(entry.Key, keyType);
                        dict.Add(new KeyValuePair<string, object>(k as string ?? ES3Json.Print(k), ES3Serializer.ToNode(entry.Value, valueType)));
                    }
                    return dict;
                case Kind.UnityObject: return null; // scene/asset references are not saved by this stand-in
                default:
                    var node = new JObj();
                    foreach (var f in SerializedFields(type))
                        node.Add(new KeyValuePair<string, object>(f.Name, ES3Serializer.ToNode(f.GetValue(obj), ES3TypeMgr.GetES3Type(f.FieldType))));
                    return node;
            }
        }

        internal override object FromNode(object node)
        {
            switch (_kind)
            {
                case Kind.String: return node is JNum sn ? sn.Raw : node is bool sb ? sb.ToString() : (string)node;
                case Kind.Enum:
                    return node is string es ? Enum.Parse(type, es) : Enum.ToObject(type, long.Parse(((JNum)node).Raw, CultureInfo.InvariantCulture));
                case Kind.Primitive:
                    if (type == typeof(char)) return ((string)node)[0];
                    object raw = node is JNum n ? (object)n.Raw : node;
                    if (type == typeof(bool) && raw is string bs) return bs != "0" && bs != "false";
                    if (raw is bool b && type != typeof(bool)) raw = b ? 1 : 0;
                    if (raw is string s && (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte)) && s.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0)
                        raw = double.Parse(s, CultureInfo.InvariantCulture);
                    return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
                case Kind.Array:
                    var items = (List<object>)node;
                    var array = Array.CreateInstance(_elem, items.Count);
                    var et = ES3TypeMgr.GetES3Type(_elem);
                    for (int i = 0; i < items.Count; i++) array.SetValue(ES3Serializer.FromNode(items[i], et, _elem), i);
                    return array;
                case Kind.Collection:
                    var collection = Activator.CreateInstance(type);
                    var add = type.GetMethod("Add", new[] { _elem });
                    var ct = ES3TypeMgr.GetES3Type(_elem);
                    foreach (var item in (List<object>)node) add.Invoke(collection, new[] { ES3Serializer.FromNode(item, ct, _elem) });
                    return collection;
                case Kind.Dictionary:
                    var dict = (IDictionary)Activator.CreateInstance(type);
                    var kt = ES3TypeMgr.GetES3Type(_key);
                    var vt = ES3TypeMgr.GetES3Type(_elem);
                    foreach (var kv in (JObj)node)
                    {
                        object key = _key == typeof(string) ? kv.Key : ES3Serializer.FromNode(ES3Json.Parse(kv.Key), kt, _key);
                        dict[key] = ES3Serializer.FromNode(kv.Value, vt, _elem);
                    }
                    return dict;
                // Loading a reference to a Unity object gives null here. Easy Save instead stores
                // such references and resolves them when loading.
                case Kind.UnityObject: return null;
                default:
                    var obj = NewInstance(type);
                    var fields = SerializedFields(type).ToDictionary(f => f.Name);
                    foreach (var kv in (JObj)node)
                        if (fields.TryGetValue(kv.Key, out var f))
                            f.SetValue(obj, ES3Serializer.FromNode(kv.Value, ES3TypeMgr.GetES3Type(f.FieldType), f.FieldType));
                    return obj;
            }
        }

        internal static object NewInstance(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>Fields as Unity's serializer keeps them: public or [SerializeField], not static/readonly/[NonSerialized].</summary>
        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttributes(true).Any(a => a.GetType().Name.StartsWith("SerializeField"))))
                        yield return f;
        }
    }

    public class ES3Type_int : ES3ReflectedType { public static ES3Type Instance = new ES3Type_int(); public ES3Type_int() : base(typeof(int)) { } }
    public class ES3Type_float : ES3ReflectedType { public static ES3Type Instance = new ES3Type_float(); public ES3Type_float() : base(typeof(float)) { } }
    public class ES3Type_bool : ES3ReflectedType { public static ES3Type Instance = new ES3Type_bool(); public ES3Type_bool() : base(typeof(bool)) { } }
    public class ES3Type_string : ES3ReflectedType { public static ES3Type Instance = new ES3Type_string(); public ES3Type_string() : base(typeof(string)) { } }
    public class ES3Type_intArray : ES3ReflectedType { public static ES3Type Instance = new ES3Type_intArray(); public ES3Type_intArray() : base(typeof(int[])) { } }
    public class ES3Type_floatArray : ES3ReflectedType { public static ES3Type Instance = new ES3Type_floatArray(); public ES3Type_floatArray() : base(typeof(float[])) { } }
    public class ES3Type_boolArray : ES3ReflectedType { public static ES3Type Instance = new ES3Type_boolArray(); public ES3Type_boolArray() : base(typeof(bool[])) { } }
    public class ES3Type_StringArray : ES3ReflectedType { public static ES3Type Instance = new ES3Type_StringArray(); public ES3Type_StringArray() : base(typeof(string[])) { } }
}

namespace ES3Internal
{
    using ES3Types;

    public static class ES3TypeMgr
    {
        private static readonly Dictionary<Type, ES3Type> _types = new Dictionary<Type, ES3Type>();
        private static readonly HashSet<Assembly> _scanned = new HashSet<Assembly>();
        private static readonly object _lock = new object();
        private static int _assemblyCount;

        public static ES3Type GetES3Type(Type type)
        {
            lock (_lock)
            {
                Init();
                if (_types.TryGetValue(type, out var t)) return t;
                t = type.IsArray && _types.TryGetValue(type.GetElementType(), out var elem) && elem is ES3ObjectType
                    ? new ES3ArrayType(type, elem) : (ES3Type)new ES3ReflectedType(type);
                _types[type] = t;
                return t;
            }
        }

        /// <summary>Registers the built-in types and every ES3Type subclass (the project's ES3UserType_*) of the loaded assemblies.</summary>
        internal static void Init()
        {
            lock (_lock)
            {
                // Only these eight built-in types are registered here. Vector3, Color and the
                // other Unity types that Easy Save handles with their own ES3Types therefore fall
                // back to ES3ReflectedType, which saves them by their public or [SerializeField]
                // fields.
                if (_scanned.Count == 0)
                    foreach (var b in new[] { ES3Type_int.Instance, ES3Type_float.Instance, ES3Type_bool.Instance, ES3Type_string.Instance,
                        ES3Type_intArray.Instance, ES3Type_floatArray.Instance, ES3Type_boolArray.Instance, ES3Type_StringArray.Instance })
                        _types[b.type] = b;
                _scanned.Add(typeof(ES3Type).Assembly);
                var loaded = AppDomain.CurrentDomain.GetAssemblies();
                if (loaded.Length == _assemblyCount) return;
                _assemblyCount = loaded.Length;
                var fresh = loaded.Where(a => !a.IsDynamic && _scanned.Add(a)).ToList();
                var found = new List<Type>();
                foreach (var a in fresh)
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    found.AddRange(types.Where(t => typeof(ES3Type).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                                                    && t.GetConstructor(Type.EmptyTypes) != null));
                }
                // Element types first: the array types take their element's Instance in their constructors.
                foreach (var t in found.OrderBy(t => typeof(ES3ArrayType).IsAssignableFrom(t) ? 1 : 0))
                {
                    ES3Type es3;
                    try { es3 = (ES3Type)Activator.CreateInstance(t); }
                    catch (Exception e) { UnityEngine.Debug.LogError($"ES3: can't create {t}: {e.InnerException?.Message ?? e.Message}"); continue; }
                    if (es3.type != null && (!_types.TryGetValue(es3.type, out var old) || old.priority <= es3.priority || !(old is ES3ObjectType || old is ES3ArrayType)))
                        _types[es3.type] = es3;
                }
            }
        }
    }

    /// <summary>Turns values into JSON nodes and back through their ES3Types, keeping the runtime type of derived objects.</summary>
    internal static class ES3Serializer
    {
        public static object ToNode(object value, ES3Type declared)
        {
            if (value == null) return null;
            var es3 = declared ?? ES3TypeMgr.GetES3Type(value.GetType());
            if (value.GetType() != es3.type && es3.IsPolymorphic)
            {
                var node = ES3TypeMgr.GetES3Type(value.GetType()).ToNode(value);
                if (node is JObj o) o.Insert(0, new KeyValuePair<string, object>("__type", TypeName(value.GetType())));
                return node;
            }
            return es3.ToNode(value);
        }

        public static object FromNode(object node, ES3Type es3, Type expected)
        {
            if (node == null) return expected.IsValueType ? Activator.CreateInstance(expected) : null;
            es3 ??= ES3TypeMgr.GetES3Type(expected);
            if (node is JObj o && o.TryGet("__type", out var tn) && tn is string name)
            {
                var actual = FindType(name);
                if (actual != null && actual != es3.type && expected.IsAssignableFrom(actual)) es3 = ES3TypeMgr.GetES3Type(actual);
            }
            return es3.FromNode(node);
        }

        public static string TypeName(Type t) => t.FullName + "," + t.Assembly.GetName().Name;

        public static Type FindType(string name)
        {
            var t = Type.GetType(name, false);
            if (t != null) return t;
            string full = name.Split(',')[0];
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(full, false)).FirstOrDefault(x => x != null);
        }
    }
}
