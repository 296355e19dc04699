// Stand-in for DOTween's path (DG.Tweening.Plugins.Core.PathCore.Path): the waypoints a DOPath/DOLocalPath tween
// follows, walked at even speed along straight segments (curved path types are followed as straight lines).
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        public PathType type;
        public Vector3[] wps;

        public Path(PathType type, Vector3[] waypoints) { this.type = type; wps = waypoints ?? new Vector3[0]; }

        /// <summary>The point at <paramref name="perc"/> (0..1) of the way from <paramref name="start"/> through the waypoints.</summary>
        public Vector3 GetPoint(Vector3 start, float perc)
        {
            if (wps.Length == 0) return start;
            float total = 0f; var prev = start;
            foreach (var p in wps) { total += Vector3.Distance(prev, p); prev = p; }
            float left = total * perc; prev = start;
            foreach (var p in wps)
            {
                float seg = Vector3.Distance(prev, p);
                if (seg > 0f && left <= seg) return prev + (p - prev) * (left / seg);
                left -= seg; prev = p;
            }
            return wps[wps.Length - 1];
        }
    }
}
