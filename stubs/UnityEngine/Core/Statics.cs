// Stand-in for Unity's static services: Application, Debug (lines to Console.Out), Random, Screen, Gizmos (no-ops), SceneManagement (the host builds scenes), Assertions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>Every message Debug writes, as Unity's event.</summary>
        public static event LogCallback logMessageReceived;
        /// <summary>The URLs OpenURL was asked to open (nothing is opened).</summary>
        public static readonly List<string> openedURLs = new List<string>();

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                // Unity gives a fixed path for each platform. This stub reads the
                // UNITY_PERSISTENT_DATA_PATH environment variable instead. If that is unset or
                // empty, it falls back to an "unity-persistent-data" folder under the system temp
                // directory, and it creates the directory on every read.
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() => EngineLoop.QuitRequested = true;
        public static void OpenURL(string url) => openedURLs.Add(url);
        public static bool CanStreamedLevelBeLoaded(string levelName) => EngineLoop.SceneExists?.Invoke(levelName) ?? false;

        internal static void Log(LogType type, string message, string trace = "")
        {
            Console.Out.WriteLine(type == LogType.Log ? message : $"[{type}] {message}");
            if (type == LogType.Exception) Console.Error.WriteLine(trace);
            logMessageReceived?.Invoke(message, trace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(LogType.Log, message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Application.Log(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogError(object message) => Application.Log(LogType.Error, message?.ToString() ?? "Null");
        public static void LogException(Exception exception) => Application.Log(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "");
    }

    public static class Random
    {
        static System.Random s_rng = new System.Random();

        /// <summary>
        /// The same seed gives System.Random's sequence here, not the sequence Unity's own
        /// generator would produce for that seed.
        /// </summary>
        public static void InitState(int seed) => s_rng = new System.Random(seed);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * (float)s_rng.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_rng.Next(minInclusive, maxExclusive);

    }

    public static class Screen
    {
        /// <summary>
        /// The size stays at 1920 by 1080 here, because nothing sets it. Unity reports the real
        /// window or screen size.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        // Unity keeps the window mode between launches (in its player preferences): here a file beside the saves.
        static string FullScreenFile => Path.Combine(Application.persistentDataPath, "Screen.fullScreen");
        public static bool fullScreen { get => !File.Exists(FullScreenFile) || File.ReadAllText(FullScreenFile) != "False"; set => File.WriteAllText(FullScreenFile, value.ToString()); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal Scene(string name, int handle) { this.name = name; this.handle = handle; }
        public string name { get; }
        public int handle { get; }

        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    /// <summary>Loads at the end of the frame: destroys the current scene's objects (not DontDestroyOnLoad ones), then EngineLoop.SceneBuilder builds the new one.</summary>
    public static class SceneManager
    {
        sealed class Pending { public string Name; public LoadSceneMode Mode; public AsyncOperation Op; public bool Seen; }

        static int s_nextHandle = 2;
        static readonly List<Pending> s_pending = new List<Pending>();
        internal static readonly List<Scene> s_loaded = new List<Scene>();
        internal static Scene s_activeScene = new Scene("", 1);
        internal static readonly Scene s_dontDestroyScene = new Scene("DontDestroyOnLoad", -1);
        internal static double s_loadTime;

        public static Scene GetActiveScene() => s_activeScene;
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => s_pending.Add(new Pending { Name = sceneName, Mode = mode });
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var p = new Pending { Name = sceneName, Mode = mode, Op = new AsyncOperation() };
            s_pending.Add(p);
            return p.Op;
        }

        // Async loads reach 0.9 at the first frame end, then wait for allowSceneActivation; loads run in request order.
        internal static void EndOfFrame()
        {
            while (s_pending.Count > 0)
            {
                var p = s_pending[0];
                if (p.Op != null && (!p.Seen || !p.Op.allowSceneActivation))
                {
                    p.Seen = true;
                    p.Op.progress = 0.9f;
                    if (!p.Op.allowSceneActivation) return;
                }
                s_pending.RemoveAt(0);
                Load(p.Name, p.Mode);
                p.Op?.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (EngineLoop.SceneExists != null && !EngineLoop.SceneExists(name))
            {
                Debug.LogError($"LoadScene: the host builds no scene named {name}");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in EngineLoop.s_objects.Where(g => g.transform.parent == null && g.m_scene != s_dontDestroyScene).ToArray())
                    EngineLoop.DestroyNow(go);
                s_loaded.Clear();
            }
            var scene = new Scene(name, s_nextHandle++);
            s_loaded.Add(scene);
            var previous = s_activeScene;
            if (mode == LoadSceneMode.Single) { s_activeScene = scene; s_loadTime = EngineLoop.s_time; }
            bool built = false;
            s_activeScene = scene;
            EngineLoop.Build(() => built = EngineLoop.SceneBuilder?.Invoke(name) ?? false);
            if (mode == LoadSceneMode.Additive) s_activeScene = previous;
            if (!built) Debug.LogError($"Scene '{name}' couldn't be loaded: the host has no builder for it.");
        }

        internal static void ResetScenes()
        {
            s_pending.Clear();
            s_loaded.Clear();
            s_activeScene = new Scene("", 1);
            s_loadTime = 0;
        }
    }
}

namespace UnityEngine.Assertions
{
    // src/ only imports the namespace.
    public static class Assert { }
}
