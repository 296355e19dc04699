// Unity's PlayableDirector playing a scene's cinematic Timeline: from the scene's start, its signals call the
// handlers the scene names at their times (seconds), as the Timeline's signal emitters and receivers do.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CinematicTimeline : MonoBehaviour
{
    readonly List<(float time, Action signal)> _signals = new List<(float, Action)>();
    float _elapsed;

    /// <summary>Adds a signal at a time (signals are added in time order).</summary>
    public CinematicTimeline At(float time, Action signal)
    {
        _signals.Add((time, signal));
        return this;
    }

    void Update()
    {
        _elapsed += Time.deltaTime;
        while (_signals.Count > 0 && _signals[0].time <= _elapsed)
        {
            var signal = _signals[0].signal;
            _signals.RemoveAt(0);
            signal();
        }
    }
}
