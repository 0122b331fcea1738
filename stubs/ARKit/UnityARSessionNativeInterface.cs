// Stand-in for the ARKit device: hit tests at a viewport point against the shared stand-in planes.
using System.Collections.Generic;
using GoogleARCore;

namespace UnityEngine.XR.iOS
{
    public struct ARPoint
    {
        public double x;
        public double y;
    }

    public enum ARHitTestResultType : long
    {
        ARHitTestResultTypeFeaturePoint = 1,
        ARHitTestResultTypeHorizontalPlane = 2,
        ARHitTestResultTypeVerticalPlane = 4,
        ARHitTestResultTypeExistingPlane = 8,
        ARHitTestResultTypeExistingPlaneUsingExtent = 16,
    }

    public struct ARHitTestResult
    {
        public ARHitTestResultType type;
        public double distance;
        public Matrix4x4 localTransform;
        public Matrix4x4 worldTransform;
        public bool isValid;
    }

    public class UnityARSessionNativeInterface
    {
        static readonly UnityARSessionNativeInterface ms_instance = new UnityARSessionNativeInterface();

        public static UnityARSessionNativeInterface GetARSessionNativeInterface()
        {
            return ms_instance;
        }

        public List<ARHitTestResult> HitTest(ARPoint point, ARHitTestResultType types)
        {
            List<ARHitTestResult> results = new List<ARHitTestResult>();
            Camera cam = Camera.main;
            const ARHitTestResultType planes = ARHitTestResultType.ARHitTestResultTypeHorizontalPlane | ARHitTestResultType.ARHitTestResultTypeExistingPlane | ARHitTestResultType.ARHitTestResultTypeExistingPlaneUsingExtent;
            // Requests for feature points only get no hits here, although ARKit can return feature
            // point hits.
            if (cam == null || (types & planes) == 0)
                return results;
            bool bounded = (types & planes) == ARHitTestResultType.ARHitTestResultTypeExistingPlaneUsingExtent;
            Vector3 screen = new Vector3((float)point.x * Screen.width, (float)point.y * Screen.height, 0f);
            TrackedPlane plane;
            Vector3 hit;
            float distance;
            if (StandInPlanes.Raycast(cam.ScreenPointToRay(screen), bounded, out plane, out hit, out distance))
            {
                Matrix4x4 m = Matrix4x4.TRS(hit, plane.CenterPose.rotation, Vector3.one);
                // type holds the whole requested mask here, whereas ARKit gives each result a
                // single type.
                results.Add(new ARHitTestResult { type = types, distance = distance, localTransform = m, worldTransform = m, isValid = true });
            }
            return results;
        }
    }

    public class UnityARMatrixOps
    {
        public static Vector3 GetPosition(Matrix4x4 matrix)
        {
            Vector4 p = matrix.GetColumn(3);
            return new Vector3(p.x, p.y, p.z);
        }
    }
}
