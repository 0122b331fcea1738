// Stand-in for the AR device (ARCore and ARKit): the one list of detected horizontal planes that the host or a test adds.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleARCore
{
    public static class StandInPlanes
    {
        public static readonly List<TrackedPlane> All = new List<TrackedPlane>();
        internal static int ms_newSeen;

        static StandInPlanes()
        {
            PlayerLoop.OnReset += Clear;
        }

        public static TrackedPlane Add(Vector3 center, Vector2 size)
        {
            TrackedPlane plane = new TrackedPlane { CenterPose = new Pose(center, Quaternion.identity), ExtentX = size.x, ExtentZ = size.y, TrackingState = TrackingState.Tracking };
            All.Add(plane);
            return plane;
        }

        public static void Clear()
        {
            All.Clear();
            ms_newSeen = 0;
        }

        // The nearest plane hit by the ray; withinBounds false treats every plane as infinite.
        public static bool Raycast(Ray ray, bool withinBounds, out TrackedPlane plane, out Vector3 point, out float distance)
        {
            plane = null;
            point = Vector3.zero;
            distance = float.MaxValue;
            Vector3 o = ray.origin, d = ray.direction;
            if (d.y > -1e-6f && d.y < 1e-6f)
                return false;
            foreach (TrackedPlane p in All)
            {
                if (p.SubsumedBy != null || p.TrackingState != TrackingState.Tracking)
                    continue;
                float t = (p.CenterPose.position.y - o.y) / d.y;
                if (t <= 0f || t >= distance)
                    continue;
                Vector3 hit = o + d * t;
                if (withinBounds && !p.Contains(hit))
                    continue;
                plane = p;
                point = hit;
                distance = t;
            }
            return plane != null;
        }
    }
}
