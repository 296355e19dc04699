// Stand-in for FMOD's Unity integration (FMODUnity): RuntimeManager makes event instances by path and buses;
// every instance made is listed in CreatedInstances so tests can see what sounded. Nothing is played.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>Marks a string field as holding an FMOD event path.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : PropertyAttribute { }

    public static class RuntimeManager
    {
        /// <summary>Every instance made (one-shots too), in order, since the last EngineLoop.Reset.</summary>
        public static readonly List<EventInstance> CreatedInstances = new List<EventInstance>();

        static RuntimeManager() { EngineLoop.OnReset += CreatedInstances.Clear; }

        /// <summary>How long an event plays, in ms, before it stops by itself; 0 = until stopped. Snapshots and
        /// music/ambience/theme/loop events play until stopped; other events (one-shots) last half a second.</summary>
        public static Func<string, int> EventLength = path =>
        {
            var p = (path ?? "").ToLowerInvariant();
            return p.StartsWith("snapshot:") || p.Contains("music") || p.Contains("ambience") || p.Contains("theme")
                || p.Contains("loop") ? 0 : 500;
        };

        public static EventInstance CreateInstance(string path)
        {
            var instance = EventInstance.Create(path ?? "", EventLength(path));
            CreatedInstances.Add(instance);
            return instance;
        }

        public static void PlayOneShot(string path, Vector3 position = default)
        {
            var instance = CreateInstance(path);
            instance.set3DAttributes(position.To3DAttributes());
            instance.start();
            instance.release();
        }

        public static Bus GetBus(string path) => new Bus(path);
    }

    public static class RuntimeUtils
    {
        public static FMOD.VECTOR ToFMODVector(this Vector3 vec) => new FMOD.VECTOR { x = vec.x, y = vec.y, z = vec.z };

        public static FMOD.ATTRIBUTES_3D To3DAttributes(this Vector3 pos) => new FMOD.ATTRIBUTES_3D
        {
            position = pos.ToFMODVector(), forward = Vector3.forward.ToFMODVector(), up = Vector3.up.ToFMODVector()
        };
    }
}
