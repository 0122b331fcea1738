/*
 * Each Process call asks ARCore for planes first detected in the current frame. For each one it
 * creates the marker prefab under this object and hands the plane to its MyTrackedPlaneVisualizer,
 * so Process must run every frame to catch every plane.
 */
using System.Collections.Generic;
using UnityEngine;
using GoogleARCore;

public class TrackPlaneManager : SingletonMonoDontDestroy< TrackPlaneManager> {

	public GameObject m_trackedPlanePrefab;					// 찾은 평면 표기 Prefab

    private List< TrackedPlane> m_newPlanes = new List<TrackedPlane>();	// 신규 등록 평면

    public void Process()
    {
		int i = 0;

        Session.GetTrackables<TrackedPlane>(m_newPlanes, TrackableQueryFilter.New);
        for (i = 0; i < m_newPlanes.Count; ++i)
        {
            GameObject planeObject = Instantiate(
				m_trackedPlanePrefab,
				Vector3.zero,
				Quaternion.identity,
				transform);

		 	planeObject.transform.parent = transform;

		 	MyTrackedPlaneVisualizer planeVisualizer 
		 		= planeObject.GetComponent<MyTrackedPlaneVisualizer>();

		 	planeVisualizer.Initialize( m_newPlanes[i] );
        }
    }
}
