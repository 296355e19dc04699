using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class GameTest
{
    /// <summary>Saves of the test run go to a folder of its own.</summary>
    public static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    [ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
        UnityEngine.Random.InitState(0); // the same rolls every run of the suite
        AppDomain.CurrentDomain.ProcessExit += (sender, args) => ClearSaves();
    }

    /// <summary>A first run: no save files.</summary>
    public static void ClearSaves()
    {
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }
}
