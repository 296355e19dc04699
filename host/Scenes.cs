// The scenes the host can build, found by their [Scene] attribute: Unity's scene files, written as code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class SceneAttribute : Attribute
{
    public readonly string Name;
    public SceneAttribute(string name) { Name = name; }
}

public static class Scenes
{
    public const string First = "MainMenu_Scene";

    /// <summary>
    /// Built once, when Scenes is first used: every static method in the assembly marked [Scene]
    /// becomes an Action keyed by its scene name. ToDictionary throws if two methods share a name,
    /// and CreateDelegate throws for one that takes parameters or returns a value.
    /// </summary>
    static readonly Dictionary<string, Action> s_builders = typeof(Scenes).Assembly.GetTypes()
        .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(m => m.IsDefined(typeof(SceneAttribute)))
        .ToDictionary(m => m.GetCustomAttribute<SceneAttribute>().Name, m => (Action)Delegate.CreateDelegate(typeof(Action), m));

    public static void Install()
    {
        // The engine loop is given the builder and the existence check here, and Boot calls this
        // before its first LoadScene.
        EngineLoop.SceneBuilder = Build;
        EngineLoop.SceneExists = s_builders.ContainsKey;
    }

    static bool Build(string name)
    {
        if (!s_builders.TryGetValue(name, out var build)) return false;
        // The previous scene's one-of-each objects are cleared, and a fresh EventSystem is made,
        // before the builder runs.
        SceneKit.NewScene();
        build();
        return true;
    }
}
