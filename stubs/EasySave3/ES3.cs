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
    public static ES3Settings defaultSettings => _defaults ??= new ES3Settings();

    public string path = "SaveFile.es3";
    public ES3.Location location = ES3.Location.File;

    public ES3Settings() { }
    public ES3Settings(string path) { this.path = path; }
    public ES3Settings(string path, ES3Settings settings) : this(path)
    {
        if (settings != null) location = settings.location;
    }

    /// <summary>The file's absolute path: relative paths are under Application.persistentDataPath.</summary>
    public string FullPath => Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
}

public static class ES3
{
    public enum Location { File, PlayerPrefs, InternalMS, Resources, Cache }

    #region Save / Load
    public static void Save<T>(string key, T value) => Save(key, value, ES3Settings.defaultSettings);
    public static void Save<T>(string key, T value, string filePath) => Save(key, value, new ES3Settings(filePath, ES3Settings.defaultSettings));

    public static void Save<T>(string key, T value, ES3Settings settings)
    {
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

    public static T Load<T>(string key) => Load<T>(key, ES3Settings.defaultSettings);
    public static T Load<T>(string key, string filePath) => Load<T>(key, new ES3Settings(filePath, ES3Settings.defaultSettings));
    public static T Load<T>(string key, T defaultValue) => Load(key, defaultValue, ES3Settings.defaultSettings);
    public static T Load<T>(string key, string filePath, T defaultValue) => Load(key, defaultValue, new ES3Settings(filePath, ES3Settings.defaultSettings));

    public static T Load<T>(string key, ES3Settings settings)
    {
        var file = ReadFile(settings) ?? throw new FileNotFoundException("File \"" + settings.FullPath + "\" could not be found.");
        if (!file.TryGet(key, out var entry))
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + settings.FullPath + "\".");
        return ReadEntry<T>(entry);
    }

    public static T Load<T>(string key, T defaultValue, ES3Settings settings)
    {
        var file = ReadFile(settings);
        return file != null && file.TryGet(key, out var entry) ? ReadEntry<T>(entry) : defaultValue;
    }

    private static T ReadEntry<T>(object entry)
    {
        object node = entry is JObj e && e.TryGet("value", out var v) ? v : entry;
        return (T)ES3Serializer.FromNode(node, ES3TypeMgr.GetES3Type(typeof(T)), typeof(T));
    }
    #endregion

    #region Keys and files
    public static bool KeyExists(string key) => KeyExists(key, ES3Settings.defaultSettings);
    public static bool KeyExists(string key, string filePath) => KeyExists(key, new ES3Settings(filePath, ES3Settings.defaultSettings));
    public static bool KeyExists(string key, ES3Settings settings) => ReadFile(settings)?.TryGet(key, out _) ?? false;

    public static void DeleteKey(string key) => DeleteKey(key, ES3Settings.defaultSettings);
    public static void DeleteKey(string key, string filePath) => DeleteKey(key, new ES3Settings(filePath, ES3Settings.defaultSettings));
    public static void DeleteKey(string key, ES3Settings settings)
    {
        var file = ReadFile(settings);
        if (file != null && file.Remove(key)) WriteFile(settings, file);
    }

    public static bool FileExists() => FileExists(ES3Settings.defaultSettings);
    public static bool FileExists(string filePath) => FileExists(new ES3Settings(filePath, ES3Settings.defaultSettings));
    public static bool FileExists(ES3Settings settings) => File.Exists(settings.FullPath);

    public static void DeleteFile() => DeleteFile(ES3Settings.defaultSettings);
    public static void DeleteFile(string filePath) => DeleteFile(new ES3Settings(filePath, ES3Settings.defaultSettings));
    public static void DeleteFile(ES3Settings settings)
    {
        if (File.Exists(settings.FullPath)) File.Delete(settings.FullPath);
    }

    public static void CopyFile(string oldFilePath, string newFilePath) =>
        CopyFile(new ES3Settings(oldFilePath, ES3Settings.defaultSettings), new ES3Settings(newFilePath, ES3Settings.defaultSettings));

    public static void CopyFile(ES3Settings oldSettings, ES3Settings newSettings)
    {
        if (!File.Exists(oldSettings.FullPath)) throw new FileNotFoundException("File \"" + oldSettings.FullPath + "\" could not be found.");
        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(newSettings.FullPath));
        File.Copy(oldSettings.FullPath, newSettings.FullPath, true);
    }
    #endregion

    #region File access
    /// <summary>The file's top-level object, or null when there is no file. A damaged file throws (as Easy Save does).</summary>
    private static JObj ReadFile(ES3Settings settings)
    {
        ES3TypeMgr.Init();
        string path = settings.FullPath;
        if (!File.Exists(path)) return null;
        string text = File.ReadAllText(path);
        if (string.IsNullOrWhiteSpace(text)) return new JObj();
        return ES3Json.Parse(text) as JObj ?? throw new FormatException("The save file \"" + path + "\" is not an ES3 file.");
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
