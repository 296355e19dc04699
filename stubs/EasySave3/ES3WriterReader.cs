// Stand-in for Easy Save 3's ES3Writer and ES3Reader: what the ES3UserType_* classes write their properties to and
// read them from (one JSON object of the save file), including private fields and properties by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using ES3Internal;
using ES3Types;

/// <summary>
/// The writer sets named entries of one JSON object through ES3Serializer. The reader's Properties
/// enumeration sets the current value that Read then converts.
/// </summary>
public class ES3Writer : IDisposable
{
    internal readonly JObj node;

    internal ES3Writer(JObj node) { this.node = node; }

    public void WriteProperty(string name, object value, ES3Type type) => node.Set(name, ES3Serializer.ToNode(value, type));

    public void WritePrivateField(string name, object objectContainingField)
    {
        var field = ES3Reflection.Field(objectContainingField.GetType(), name);
        WriteProperty(name, field.GetValue(objectContainingField), ES3TypeMgr.GetES3Type(field.FieldType));
    }

    public void WritePrivateProperty(string name, object objectContainingProperty)
    {
        var prop = ES3Reflection.Property(objectContainingProperty.GetType(), name);
        WriteProperty(name, prop.GetValue(objectContainingProperty), ES3TypeMgr.GetES3Type(prop.PropertyType));
    }

    public void Dispose() { }
}

public class ES3Reader : IDisposable
{
    internal readonly JObj node;
    private object _current;

    internal ES3Reader(JObj node) { this.node = node; }

    /// <summary>The names of the properties of the object being read; Read/Skip act on the current one.</summary>
    public IEnumerable<string> Properties
    {
        get
        {
            foreach (var kv in node.ToArray())
            {
                if (kv.Key == "__type") continue;
                _current = kv.Value;
                yield return kv.Key;
            }
        }
    }

    public T Read<T>() => (T)ES3Serializer.FromNode(_current, null, typeof(T));

    public T Read<T>(ES3Type type) => (T)ES3Serializer.FromNode(_current, type, typeof(T));

    /// <summary>
    /// Skip does nothing here, while Easy Save moves past the value. Here, enumerating Properties
    /// already moves on.
    /// </summary>
    public void Skip() { }

    public void SetPrivateField(string name, object value, object objectContainingField) =>
        ES3Reflection.Field(objectContainingField.GetType(), name).SetValue(objectContainingField, value);

    public void SetPrivateProperty(string name, object value, object objectContainingProperty)
    {
        var prop = ES3Reflection.Property(objectContainingProperty.GetType(), name);
        var setter = prop.GetSetMethod(true);
        if (setter != null) setter.Invoke(objectContainingProperty, new[] { value });
    }

    public void Dispose() { }
}

namespace ES3Internal
{
    internal static class ES3Reflection
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static FieldInfo Field(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.GetField(name, All) is FieldInfo f) return f;
            throw new MissingFieldException(type.FullName, name);
        }

        public static PropertyInfo Property(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.GetProperty(name, All) is PropertyInfo p) return p;
            throw new MissingMemberException(type.FullName, name);
        }
    }
}
