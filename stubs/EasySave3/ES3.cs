// Stand-in for Easy Save 3's ES3 and ES3Settings: keys saved to and loaded from real JSON files under
// Application.persistentDataPath ({ "key": { "__type": ..., "value": ... } }), one file per ES3 file path.
using System;
using System.Collections.Generic;
using System.IO;
using ES3Internal;
using UnityEngine;

public class ES3Settings
{
    private static ES3Settings _defaults;
    public static ES3Settings defaultSettings => _defaults ??= new ES3Settings("SaveFile.es3");

    public string path;

    public ES3Settings(string path) { this.path = path; }

    /// <summary>The file's absolute path: relative paths are under Application.persistentDataPath.</summary>
    public string FullPath => Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
}

public static class ES3
{
    #region Save / Load
    public static void Save<T>(string key, T value)
    {
        var settings = ES3Settings.defaultSettings;
        var file = ReadFile(settings) ?? new JObj();
        var type = value == null ? typeof(T) : value.GetType();
        var entry = new JObj
        {
            new KeyValuePair<string, object>("__type", ES3Serializer.TypeName(type)),
            new KeyValuePair<string, object>("value", ES3Serializer.ToNode(value, ES3TypeMgr.GetES3Type(typeof(T)))),
        };
        file.Set(key, entry);
        WriteFile(settings, file);
    }

    /// <summary>The key's value; the game asks only for keys it has checked with KeyExists, so a missing one is an error.</summary>
    public static T Load<T>(string key)
    {
        object entry = null;
        // A missing file also gives KeyNotFoundException in this stub, where Easy Save throws
        // FileNotFoundException.
        if (ReadFile(ES3Settings.defaultSettings)?.TryGet(key, out entry) != true)
            throw new KeyNotFoundException($"no saved value for {key} in {ES3Settings.defaultSettings.FullPath}");
        object node = entry is JObj e && e.TryGet("value", out var v) ? v : entry;
        return (T)ES3Serializer.FromNode(node, ES3TypeMgr.GetES3Type(typeof(T)), typeof(T));
    }
    #endregion

    #region Keys and files
    public static bool KeyExists(string key) => ReadFile(ES3Settings.defaultSettings)?.TryGet(key, out _) ?? false;

    public static void DeleteKey(string key)
    {
        var file = ReadFile(ES3Settings.defaultSettings);
        if (file != null && file.Remove(key)) WriteFile(ES3Settings.defaultSettings, file);
    }

    public static bool FileExists() => File.Exists(ES3Settings.defaultSettings.FullPath);
    public static bool FileExists(string filePath) => File.Exists(new ES3Settings(filePath).FullPath);

    public static void DeleteFile()
    {
        if (FileExists()) File.Delete(ES3Settings.defaultSettings.FullPath);
    }

    /// <summary>Copies an existing save file to another path (the game moves an old save file this way).</summary>
    public static void CopyFile(string oldFilePath, string newFilePath)
    {
        string to = new ES3Settings(newFilePath).FullPath;
        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(to));
        File.Copy(new ES3Settings(oldFilePath).FullPath, to, true);
    }
    #endregion

    #region File access
    /// <summary>The file's top-level object, or null when there is no file; a damaged file throws.</summary>
    private static JObj ReadFile(ES3Settings settings)
    {
        ES3TypeMgr.Init();
        string path = settings.FullPath;
        if (!File.Exists(path)) return null;
        string text = File.ReadAllText(path);
        if (string.IsNullOrWhiteSpace(text)) return new JObj();
        return ES3Json.Parse(text) as JObj ?? throw new FormatException($"{path} holds no object of saved keys");
    }

    private static void WriteFile(ES3Settings settings, JObj file)
    {
        string path = settings.FullPath;
        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
        string tmp = path + ".tmp";
        File.WriteAllText(tmp, ES3Json.Print(file));
        File.Move(tmp, path, true);
    }
    #endregion
}
