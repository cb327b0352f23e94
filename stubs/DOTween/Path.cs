// Stand-in for DOTween's path plug-in (DG.Tweening.Plugins): a path through waypoints and its
// options, and DOLocalPath, which moves a Transform along one.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>
    /// A path through waypoints: straight lines, or a Catmull-Rom curve sampled at the resolution's
    /// number of points a segment. A point is found by the length travelled along the samples.
    /// </summary>
    public class Path
    {
        private readonly List<Vector3> _points = new List<Vector3>();
        private readonly List<float> _distances = new List<float>();
        private readonly List<int> _segments = new List<int>();
        private readonly int _waypointCount;

        public Path(PathType type, Vector3[] waypoints, int resolution)
        {
            _waypointCount = waypoints.Length;
            Add(waypoints[0], 0);
            int last = waypoints.Length - 1;
            for (int i = 0; i < last; i++)
            {
                int steps = type == PathType.CatmullRom ? Math.Max(resolution, 1) : 1;
                for (int s = 1; s <= steps; s++)
                {
                    Vector3 point = type == PathType.CatmullRom
                        ? CatmullRom(waypoints[Math.Max(i - 1, 0)], waypoints[i], waypoints[i + 1], waypoints[Math.Min(i + 2, last)], (float)s / steps)
                        : waypoints[i + 1];
                    Add(point, i);
                }
            }
        }

        public float length
        {
            get { return _distances[_distances.Count - 1]; }
        }

        /// <summary>The point at a fraction of the length, and the index of the last waypoint passed.</summary>
        internal Vector3 GetPoint(float perc, out int waypoint)
        {
            float distance = Mathf.Clamp01(perc) * length;
            int j = 1;
            while (j < _points.Count - 1 && _distances[j] < distance)
            {
                j++;
            }
            if (j >= _points.Count)
            {
                waypoint = 0;
                return _points[0];
            }
            waypoint = perc >= 1f ? _waypointCount - 1 : _segments[j];
            float span = _distances[j] - _distances[j - 1];
            float f = span > 0f ? (distance - _distances[j - 1]) / span : 1f;
            return _points[j - 1] + (_points[j] - _points[j - 1]) * f;
        }

        private void Add(Vector3 point, int segment)
        {
            int count = _points.Count;
            _distances.Add(count == 0 ? 0f : _distances[count - 1] + (point - _points[count - 1]).magnitude);
            _points.Add(point);
            _segments.Add(segment);
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
        /// <summary>Recorded only: how the target would turn along the path.</summary>
        public PathMode mode;
    }
}

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Moves the target's local position from where it is through the waypoints in duration
        /// seconds; OnWaypointChange is called as each waypoint is passed.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            Vector3[] waypoints = new Vector3[path.Length + 1];
            waypoints[0] = target.localPosition;
            path.CopyTo(waypoints, 1);
            TweenerCore<Vector3, Path, PathOptions> tween = new TweenerCore<Vector3, Path, PathOptions>();
            tween.target = target;
            tween.duration = duration;
            tween.endValue = new Path(pathType, waypoints, resolution);
            tween.plugOptions.mode = pathMode;
            int lastWaypoint = 0;
            tween.setter = eased =>
            {
                if (target == null)
                {
                    return;
                }
                target.localPosition = tween.endValue.GetPoint(eased, out int waypoint);
                if (waypoint != lastWaypoint)
                {
                    lastWaypoint = waypoint;
                    tween.onWaypointChange?.Invoke();
                }
            };
            TweenDriver.Add(tween);
            return tween;
        }
    }
}
