// Stand-in for the ARCore frame: hit tests against the stand-in planes through the main camera, and the light estimate.
using System;
using UnityEngine;

namespace GoogleARCore
{
    [Flags]
    public enum TrackableHitFlags
    {
        None = 0,
        PlaneWithinPolygon = 1,
        PlaneWithinBounds = 2,
        PlaneWithinInfinity = 4,
        FeaturePoint = 8,
        FeaturePointWithSurfaceNormal = 16,
        Default = PlaneWithinPolygon | FeaturePointWithSurfaceNormal,
    }

    public struct TrackableHit
    {
        public TrackableHit(Pose pose, float distance, TrackableHitFlags flags, Trackable trackable)
        {
            Pose = pose;
            Distance = distance;
            Flags = flags;
            Trackable = trackable;
        }

        public Pose Pose { get; private set; }
        public float Distance { get; private set; }
        public TrackableHitFlags Flags { get; private set; }
        public Trackable Trackable { get; private set; }
    }

    public enum LightEstimateState { NotValid, Valid }

    public struct LightEstimate
    {
        public LightEstimate(LightEstimateState state, float pixelIntensity, Color colorCorrection)
        {
            State = state;
            PixelIntensity = pixelIntensity;
            ColorCorrection = colorCorrection;
        }

        public LightEstimateState State { get; private set; }
        public float PixelIntensity { get; private set; }
        public Color ColorCorrection { get; private set; }
    }

    public static class Frame
    {
        static readonly LightEstimate s_default = new LightEstimate(LightEstimateState.Valid, 0.18f, new Color(1f, 1f, 1f, 1f));
        public static LightEstimate LightEstimate { get; set; } = s_default;

        static Frame() { PlayerLoop.OnReset += () => LightEstimate = s_default; }

        public static bool Raycast(float x, float y, TrackableHitFlags filter, out TrackableHit hitResult)
        {
            hitResult = new TrackableHit();
            Camera cam = Camera.main;
            const TrackableHitFlags planes = TrackableHitFlags.PlaneWithinPolygon | TrackableHitFlags.PlaneWithinBounds | TrackableHitFlags.PlaneWithinInfinity;
            if (cam == null || (filter & planes) == 0)
                return false;
            bool bounded = (filter & TrackableHitFlags.PlaneWithinInfinity) == 0;
            TrackedPlane plane;
            Vector3 point;
            float distance;
            if (!StandInPlanes.Raycast(cam.ScreenPointToRay(new Vector3(x, y, 0f)), bounded, out plane, out point, out distance))
                return false;
            // Polygon and bounds use the same rectangle test here, so this flag only echoes the
            // filter; in ARCore the polygon is the detected outline inside the bounds.
            TrackableHitFlags flag = bounded ? ((filter & TrackableHitFlags.PlaneWithinPolygon) != 0 ? TrackableHitFlags.PlaneWithinPolygon : TrackableHitFlags.PlaneWithinBounds) : TrackableHitFlags.PlaneWithinInfinity;
            hitResult = new TrackableHit(new Pose(point, plane.CenterPose.rotation), distance, flag, plane);
            return true;
        }
    }
}

namespace GoogleARCore.Examples.HelloAR
{
}
