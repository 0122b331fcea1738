// Stand-in for the ARCore device: a detected horizontal plane, axis-aligned, with its size in metres.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleARCore
{
    public enum TrackingState { Tracking, Paused, Stopped }

    public abstract class Trackable
    {
        public TrackingState TrackingState { get; set; }
    }

    public class TrackedPlane : Trackable
    {
        public Pose CenterPose { get; set; }
        public float ExtentX { get; set; }
        public float ExtentZ { get; set; }
        public TrackedPlane SubsumedBy { get; set; }

        public Vector3 Center { get { return CenterPose.position; } }

        public bool Contains(Vector3 p)
        {
            Vector3 c = CenterPose.position;
            return System.Math.Abs(p.x - c.x) <= ExtentX * 0.5f && System.Math.Abs(p.z - c.z) <= ExtentZ * 0.5f;
        }

        /// <summary>
        /// Always gives the four corners of the unrotated rectangle; ARCore gives the detected
        /// outline, which may have any number of points.
        /// </summary>
        public void GetBoundaryPolygon(List<Vector3> boundaryPolygonPoints)
        {
            Vector3 c = CenterPose.position;
            float hx = ExtentX * 0.5f, hz = ExtentZ * 0.5f;
            boundaryPolygonPoints.Clear();
            boundaryPolygonPoints.Add(new Vector3(c.x - hx, c.y, c.z - hz));
            boundaryPolygonPoints.Add(new Vector3(c.x - hx, c.y, c.z + hz));
            boundaryPolygonPoints.Add(new Vector3(c.x + hx, c.y, c.z + hz));
            boundaryPolygonPoints.Add(new Vector3(c.x + hx, c.y, c.z - hz));
        }
    }
}
