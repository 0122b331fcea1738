// Stand-in for the ARCore session: its status and the planes it has detected.
using System.Collections.Generic;

namespace GoogleARCore
{
    public enum SessionStatus { None, Initializing, Tracking, LostTracking, NotTracking, FatalError, ErrorApkNotAvailable, ErrorPermissionNotGranted, ErrorSessionConfigurationNotSupported }

    public enum TrackableQueryFilter { All, New, Updated }

    public static class SessionStatusExtensions
    {
        public static bool IsError(this SessionStatus status)
        {
            return status >= SessionStatus.FatalError;
        }
    }

    public static class Session
    {
        public static SessionStatus Status { get; set; } = SessionStatus.Tracking;

        static Session() { UnityEngine.PlayerLoop.OnReset += () => Status = SessionStatus.Tracking; }

        public static void GetTrackables<T>(List<T> trackables, TrackableQueryFilter filter = TrackableQueryFilter.All) where T : Trackable
        {
            trackables.Clear();
            int from = 0;
            // New gives planes added since the last New query by any caller and Updated gives all;
            // in ARCore both cover only the current frame.
            if (filter == TrackableQueryFilter.New)
            {
                from = StandInPlanes.ms_newSeen;
                StandInPlanes.ms_newSeen = StandInPlanes.All.Count;
            }
            for (int i = from; i < StandInPlanes.All.Count; i++)
            {
                T t = StandInPlanes.All[i] as T;
                if (t != null)
                    trackables.Add(t);
            }
        }
    }
}
