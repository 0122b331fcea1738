/*
 * Drags a back item across detected planes on Android. While Fire1 is held, each tracked frame
 * raycasts the pointer against plane polygons and passes the hit to BackItemPos with false. On
 * release, the last successful hit is passed again with true. Nothing runs until ms_iChoiseBack is
 * zero or more.
 */
using UnityEngine;
using System.Collections.Generic;
using GoogleARCore;

public class ARController_Toy_AOS : ARController_Toy_Base
{
    private List<TrackedPlane> m_newPlanes = new List<TrackedPlane>();
    private Color m_planeColor = new Color(1f, 1f, 1f);

    private bool m_IsQuitting = false;

    void Awake()
    {
        base.Awake();
        MyTrackedPlaneVisualizer.ms_bChangePlane = false;
        SingletonMonoDontDestroy<TrackPlaneManager>.Instance.gameObject.SetActive(true);
    }

    bool m_bCastSuccess;
    /// <summary>
    /// Last successful hit. It is kept so the release frame can commit a position without casting a
    /// ray of its own.
    /// </summary>
    TrackableHit m_lastHit;
    void Update()
    {
        _QuitOnConnectionErrors();

        if (ARController_Toy_Base.ms_iChoiseBack < 0)
            return;

        if (Session.Status != SessionStatus.Tracking)
            return;

        SingletonMonoDontDestroy<TrackPlaneManager>.Instance.Process();

        TrackableHit hit;
        // Feature points are not accepted here, so the item only lands inside plane polygons.
        TrackableHitFlags raycastFilter = TrackableHitFlags.PlaneWithinPolygon;

        // This return also skips the release check below for that frame.
        if (UICamera.selectedObject != m_UIRoot && UICamera.selectedObject != null)
            return;

        if (Input.GetButton("Fire1"))
        {
            if (Frame.Raycast(Input.mousePosition.x, Input.mousePosition.y, raycastFilter, out hit))
            {
                m_lastHit = hit;
                BackItemPos(hit.Pose.position, null, false);
                m_bCastSuccess = true;
            }
        }

        if (Input.GetButtonUp("Fire1"))
        {
            if (m_bCastSuccess == true)
            {
                BackItemPos(m_lastHit.Pose.position, null, true);
                // Cleared so that a later release with no successful hit commits nothing.
                m_bCastSuccess = false;
            }
        }
    }

    private void _QuitOnConnectionErrors()
    {
        if (m_IsQuitting)
        {
            return;
        }

        // Quit if ARCore was unable to connect and give Unity some time for the toast to appear.
        if (Session.Status == SessionStatus.ErrorPermissionNotGranted)
        {
            GameUtil.ShowAndroidToastMessageFromARCore(StringManager.GetString(20200036));
            m_IsQuitting = true;
            Invoke("DoQuit", 0.5f);
        }
        else if (Session.Status.IsError())
        {
            GameUtil.ShowAndroidToastMessageFromARCore(StringManager.GetString(20200037));
            m_IsQuitting = true;
            Invoke("DoQuit", 0.5f);
        }
    }

    private void DoQuit()
    {
        SceneChanger.ChangeScene("MainMenu");
    }
}
