/*
 * Lets the user place a chosen actor in an ARCore scene by tapping on detected planes or feature
 * points. Awake registers the static instance and hides all actors and stage objects. Each frame,
 * Update first checks the session for errors, then spawns plane visualizers while an actor is
 * selected, then handles a fresh touch. That touch is raycast into the world, and the hit either
 * places the actor or sends it there. On a permission or session error, the component shows a
 * toast once and returns to the main menu half a second later.
 */
using UnityEngine;
using System.Collections.Generic;
using GoogleARCore;


public class ARControllerOld : MonoBehaviour
{
	/// <summary>
	/// Index into testActors; -1 means no actor is chosen. Update bounds-checks it before use, and
	/// while it is negative no plane visualizers are spawned.
	/// </summary>
	public static int				ms_iChoiseActor = -1;
	public static int				ms_iChoiseBack = -1;

	public static	ARControllerOld ms_inst;
	
	public	Actor[]				testActors;
	public	Transform[]			stageObjects;
	
	public Camera m_firstPersonCamera;
	private bool m_IsQuitting = false;
	public GameObject m_trackedPlanePrefab;
	public GameObject m_UIRoot;
	private List<TrackedPlane> m_newPlanes = new List<TrackedPlane>();
	private List<TrackedPlane> m_allPlanes = new List<TrackedPlane>();

	private Color[] m_planeColors = new Color[] {
		new Color(1.0f, 1.0f, 1.0f),
		new Color(0.956f, 0.262f, 0.211f),
		new Color(0.913f, 0.117f, 0.388f),
		new Color(0.611f, 0.152f, 0.654f),
		new Color(0.403f, 0.227f, 0.717f),
		new Color(0.247f, 0.317f, 0.709f),
		new Color(0.129f, 0.588f, 0.952f),
		new Color(0.011f, 0.662f, 0.956f),
		new Color(0f, 0.737f, 0.831f),
		new Color(0f, 0.588f, 0.533f),
		new Color(0.298f, 0.686f, 0.313f),
		new Color(0.545f, 0.764f, 0.290f),
		new Color(0.803f, 0.862f, 0.223f),
		new Color(1.0f, 0.921f, 0.231f),
		new Color(1.0f, 0.756f, 0.027f)
	};

	void Awake()
	{
		ms_inst = this;
		
		BradevioGameManager.g_eMode = GameMode.GameMode_ARWorld_1;
		
		// Every actor and stage object starts hidden, so an actor appears only after the first tap
		// that hits something.
		if (testActors != null)
		{
			for (int i = 0; i < testActors.Length; ++i)
			{
				testActors[i].gameObject.SetActive(false);
			}
		}

		if (stageObjects != null)
		{
			for (int i = 0; i < stageObjects.Length; ++i)
			{
				stageObjects[i].gameObject.SetActive(false);
			}
		}

	}

	void OnDestroy()
	{
		ms_inst = null;
	}

	void Start()
	{
	}

	void Update()
	{
		_QuitOnConnectionErrors();

		// While the session isn't tracking, the screen may sleep after 15 seconds and nothing else
		// in Update runs; once tracking resumes, sleep is disabled.
		if (Session.Status != SessionStatus.Tracking)
		{
			Screen.sleepTimeout = 15;
			return;
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// The New filter returns only planes first detected since the previous frame, so each
		// plane gets one visualizer, parented under this object.
		if( ms_iChoiseActor >= 0 && m_trackedPlanePrefab != null )
		{
			// Get all planes.
			Session.GetTrackables<TrackedPlane>( m_newPlanes , TrackableQueryFilter.New);

			// Instantiate a plane visualization prefab for each of the new planes.
			for (int i = 0; i < m_newPlanes.Count; i++)
			{
				// Instantiate a plane visualization prefab and set it to track
				// the new plane. The transform is set to the origin with an identity rotation since
				// the mesh for our prefab is updated in Unity World coordinates.
				GameObject planeObject = Instantiate( m_trackedPlanePrefab , Vector3.zero , Quaternion.identity , transform);

				planeObject.GetComponent<MyTrackedPlaneVisualizer>().Initialize( m_newPlanes[i] );
			}
		}
		
		
		TrackableHit hit;
		TrackableHitFlags raycastFilter = TrackableHitFlags.PlaneWithinPolygon | TrackableHitFlags.FeaturePoint;
		
		Touch touch;
        // Only the first touch in its Began phase counts. A touch on any UI object other than the
        // root is ignored, so menu taps don't move the actor.
        if (Input.touchCount < 1 || (touch = Input.GetTouch(0)).phase != TouchPhase.Began)
        {
            return;
        }
        if (UICamera.selectedObject != m_UIRoot && UICamera.selectedObject != null)
        {
            return;
        }

		if (Frame.Raycast(touch.position.x, touch.position.y, raycastFilter, out hit))
		{
			if (testActors != null && ms_iChoiseActor >= 0 && ms_iChoiseActor < testActors.Length)
			{
				// The first successful hit shows the hidden actor at the hit point. Later hits
				// leave it active and send it to the new point with DoParabola instead.
				if(!testActors[ms_iChoiseActor].gameObject.activeSelf)
				{
					testActors[ms_iChoiseActor].gameObject.SetActive(true);
					testActors[ms_iChoiseActor].transform.position = hit.Pose.position;
				}
				else
				{
					testActors[ms_iChoiseActor].DoParabola(hit.Pose.position, 1.5f, 3.0f);
					testActors[ms_iChoiseActor].DoMoveStop();
					testActors[ms_iChoiseActor].SetOnModel(false);
				}
				
				// After a placement or move, the highlighted character menu item is deselected and
				// forgotten.
				if(CharMenuItem.m_OldItem != null)
				{
					CharMenuItem.m_OldItem.DeSelect();
					CharMenuItem.m_OldItem = null;
				}
			}
		}
	}

	private void _QuitOnConnectionErrors()
	{
		// The flag makes the toast and the delayed quit happen once, although this runs every
		// frame. DoQuit is invoked by name, so renaming it would stop the scene change.
		if ( m_IsQuitting )
		{
			return;
		}
		
		if ( Session.Status == SessionStatus.ErrorPermissionNotGranted)
		{
			GameUtil.ShowAndroidToastMessageFromARCore(StringManager.GetString(20200036L, false));

			m_IsQuitting = true;
			Invoke("DoQuit", 0.5f);
		}
		else if ( Session.Status.IsError() )
		{
			GameUtil.ShowAndroidToastMessageFromARCore(StringManager.GetString(20200037L, false));
			m_IsQuitting = true;
			Invoke("DoQuit" , 0.5f);
		}
	}

	
	private void DoQuit()
	{
		SceneChanger.ChangeScene("MainMenu");
	}
}
