// Stand-in for FMOD Studio's API (FMOD.Studio): event instances and buses keep their state (playback, paused,
// parameters, timeline position); nothing sounds. Playing instances advance with the engine's time and
// stop by themselves after their length (0 = until stopped), which RuntimeManager gives them. EngineLoop.Reset
// drops every instance.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace FMOD.Studio
{
    /// <summary>
    /// Only two states exist here, so a started event reads PLAYING and a stopped one reads STOPPED
    /// right away. FMOD also has STARTING, STOPPING and SUSTAINING.
    /// </summary>
    public enum PLAYBACK_STATE { PLAYING, STOPPED }
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    [Flags]
    public enum EVENT_CALLBACK_TYPE : uint
    {
        DESTROYED = 0x2, STARTED = 0x8, STOPPED = 0x20, TIMELINE_MARKER = 0x800, ALL = 0xFFFFFFFF
    }

    public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, IntPtr @event, IntPtr parameters);

    [StructLayout(LayoutKind.Sequential)]
    public struct TIMELINE_MARKER_PROPERTIES { public StringWrapper name; }

    public struct EventInstance
    {
        internal class State
        {
            public IntPtr handle; public string path; public int length; public bool released, destroyed, paused;
            public PLAYBACK_STATE playback = PLAYBACK_STATE.STOPPED;
            public float position; public ATTRIBUTES_3D attributes;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
            public EVENT_CALLBACK callback; public EVENT_CALLBACK_TYPE callbackMask;
        }

        static readonly Dictionary<IntPtr, State> states = new Dictionary<IntPtr, State>();
        static long nextHandle;

        public IntPtr handle;
        public EventInstance(IntPtr ptr) { handle = ptr; }

        /// <summary>Makes a new instance of the event at <paramref name="path"/> (RuntimeManager's job).</summary>
        internal static EventInstance Create(string path, int lengthMs)
        {
            if (nextHandle == 0) { EngineLoop.OnFrame += Tick; EngineLoop.OnReset += states.Clear; }
            var h = new IntPtr(++nextHandle);
            states[h] = new State { handle = h, path = path, length = lengthMs };
            return new EventInstance(h);
        }

        State Live => states.TryGetValue(handle, out var s) && !s.destroyed ? s : null;
        RESULT Do(Action<State> act) { var s = Live; if (s == null) return RESULT.ERR_INVALID_HANDLE; act(s); return RESULT.OK; }

        /// <summary>The event path this instance plays (kept after release, for tests).</summary>
        public string Path => states.TryGetValue(handle, out var s) ? s.path : null;

        /// <summary>The parameters set on this instance, by name (what the host's `sounds` lists).</summary>
        public IReadOnlyDictionary<string, float> Parameters => Live?.parameters ?? new Dictionary<string, float>();

        public bool isValid() => Live != null;
        public RESULT start() => Do(s =>
        {
            s.playback = PLAYBACK_STATE.PLAYING; s.position = 0;
            // The callback runs inside start() itself, before start() returns. FMOD calls event
            // callbacks later, during its Studio system update.
            Fire(s, EVENT_CALLBACK_TYPE.STARTED);
        });
        /// <summary>
        /// The mode is ignored: both modes stop at once and fire STOPPED within this call. FMOD
        /// lets ALLOWFADEOUT play out the event's fade-out first.
        /// </summary>
        public RESULT stop(STOP_MODE mode) => Do(s => Stop(s));
        public RESULT release() => Do(s => { s.released = true; if (s.playback == PLAYBACK_STATE.STOPPED) Destroy(s); });
        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        { var s = Live; state = s?.playback ?? PLAYBACK_STATE.STOPPED; return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK; }
        public RESULT setPaused(bool paused) => Do(s => s.paused = paused);
        public RESULT getPaused(out bool paused) { var s = Live; paused = s != null && s.paused; return Ok(s); }
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false) => Do(s => s.parameters[name] = value);
        public RESULT getParameterByName(string name, out float value)
        { var s = Live; value = 0; if (s == null || !s.parameters.TryGetValue(name, out value)) return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.ERR_EVENT_NOTFOUND; return RESULT.OK; }
        public RESULT setTimelinePosition(int position) => Do(s => s.position = Math.Max(0, position));
        public RESULT getTimelinePosition(out int position) { var s = Live; position = s == null ? 0 : (int)s.position; return Ok(s); }
        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) => Do(s => s.attributes = attributes);
        public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_TYPE callbackmask = EVENT_CALLBACK_TYPE.ALL)
            => Do(s => { s.callback = callback; s.callbackMask = callbackmask; });

        static RESULT Ok(State s) => s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;

        static void Fire(State s, EVENT_CALLBACK_TYPE type, IntPtr parameters = default)
        { if (s.callback != null && (s.callbackMask & type) != 0) s.callback(type, s.handle, parameters); }

        static void Stop(State s)
        {
            if (s.playback == PLAYBACK_STATE.STOPPED) return;
            s.playback = PLAYBACK_STATE.STOPPED;
            Fire(s, EVENT_CALLBACK_TYPE.STOPPED);
            if (s.released) Destroy(s);
        }

        static void Destroy(State s)
        {
            if (s.destroyed) return;
            Fire(s, EVENT_CALLBACK_TYPE.DESTROYED);
            s.destroyed = true;
        }

        // Each frame: playing, unpaused instances advance; those with a length stop at its end.
        static void Tick()
        {
            // Time.deltaTime carries Unity's timeScale, so at timeScale 0 the timelines freeze and
            // one-shots never stop. FMOD events run on FMOD's own clock, which Unity's timeScale
            // does not touch.
            float ms = Time.deltaTime * 1000f;
            foreach (var s in new List<State>(states.Values))
            {
                if (s.destroyed || s.paused || s.playback != PLAYBACK_STATE.PLAYING) continue;
                s.position += ms;
                if (s.length > 0 && s.position >= s.length) Stop(s);
            }
        }
    }

    public struct Bus
    {
        static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();
        public readonly string path;
        /// <summary>The volume of each bus given one, by path (what the host's `sounds` lists).</summary>
        public static IReadOnlyDictionary<string, float> Volumes => volumes;
        public Bus(string path) { this.path = path; }
        public bool isValid() => !string.IsNullOrEmpty(path);
        public RESULT setVolume(float volume) { if (!isValid()) return RESULT.ERR_INVALID_HANDLE; volumes[path] = volume; return RESULT.OK; }
    }
}
