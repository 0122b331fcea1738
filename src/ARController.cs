/*
 * Places or moves one chosen actor from testActors onto an ARCore surface. Awake registers the
 * static instance, sets the game mode and hides every actor. Start shows the persistent
 * TrackPlaneManager, and OnDestroy hides it again. Each Update first checks for session errors.
 * Then, only while tracking, it processes planes and picks a screen point: a fixed point while the
 * chosen actor is hidden, otherwise a fresh touch. A raycast hit at that point either shows the
 * hidden actor there or sends the visible one to it.
 */
using UnityEngine;
using System.Collections.Generic;
using GoogleARCore;


public class ARController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no instance is alive.
    /// </summary>
    public static ARController ms_inst = null;
    /// <summary>
    /// Index into testActors of the actor to place. With -1, Update still raycasts on touches but
    /// moves nothing.
    /// </summary>
    public static int ms_iChoiseActor = -1;

    public GameObject m_UIRoot = null;
    public Actor[] testActors;

    private List<TrackedPlane> m_newPlanes = new List<TrackedPlane>();
    private bool m_IsQuitting = false;

    void Awake()
    {
        ms_inst = this;
        BradevioGameManager.g_eMode = GameMode.GameMode_ARWorld_1;

        if (testActors != null && testActors.Length > 0)
        {
            for (int i = 0; i < testActors.Length; i++)
            {
                // Every actor starts hidden, and a hidden chosen actor is what makes Update place
                // it without a touch.
                testActors[i].gameObject.SetActive(false);
            }
        }

        MyTrackedPlaneVisualizer.ms_bChangePlane = true;
    }
    

    void OnDestroy()
    {
        GlobalConstant.ShowPlane(true);
        // Without this reset the static selection would carry into the next scene.
        ms_iChoiseActor = -1;
        ms_inst = null;
        SingletonMonoDontDestroy<TrackPlaneManager>.Instance.gameObject.SetActive(false);
    }


    void Start()
    {
        if (SingletonMono<TopMenu>.Instance != null)
        {
            SingletonMono<TopMenu>.Instance.SetBalloonText(StringManager.GetString( 20200042 ));
        }
        SingletonMonoDontDestroy<TrackPlaneManager>.Instance.gameObject.SetActive(true);
    }

    void Update()
    {
        _QuitOnConnectionErrors();

        if (Session.Status != SessionStatus.Tracking)
            return;        

        SingletonMonoDontDestroy<TrackPlaneManager>.Instance.Process();

        float screenPos_X = 0.5f;
        float screenPos_Y = 0.5f;
        // While the chosen actor is hidden, the ray goes through 50% of the width and 40% of the
        // height, e.g. (540, 768) on a 1080x1920 screen. It is retried every tracked frame until
        // it hits.
        if(ms_iChoiseActor != -1 && testActors[ms_iChoiseActor].gameObject.activeSelf == false)
        {
            screenPos_X = Screen.width * 0.5f;
            screenPos_Y = Screen.height * 0.4f;
        }
        else
        {
            Touch touch;
            if (Input.touchCount < 1 || (touch = Input.GetTouch(0)).phase != TouchPhase.Began)
            {
                return;
            }

            // Touches over any UI object other than m_UIRoot are ignored. A null selection means
            // no UI was touched.
            if (UICamera.selectedObject != m_UIRoot && UICamera.selectedObject != null)
                return;

            screenPos_X = touch.position.x;
            screenPos_Y = touch.position.y;
        }

        TrackableHit hit;
        // Hits on feature points are accepted as well as points inside detected plane polygons.
        TrackableHitFlags raycastFilter = TrackableHitFlags.PlaneWithinPolygon | TrackableHitFlags.FeaturePoint;

        if (Frame.Raycast(screenPos_X, screenPos_Y, raycastFilter, out hit))
        {
            if (testActors != null && ms_iChoiseActor >= 0 && ms_iChoiseActor < testActors.Length)
            {
                if (testActors[ms_iChoiseActor].gameObject.activeSelf == false)
                {
                    testActors[ms_iChoiseActor].gameObject.SetActive(true);
                    testActors[ms_iChoiseActor].transform.position = hit.Pose.position;
                    // The camera-minus-hit vector has y zeroed, so the new actor turns to face the
                    // viewer about the vertical axis only, without tilting.
                    Vector3 dir = Camera.main.transform.position - hit.Pose.position;
                    dir.y = 0;
                    testActors[ms_iChoiseActor].SetModelRotate(dir.normalized, false);
                    testActors[ms_iChoiseActor].PlayState(UNITSTATE.STATE_IDLE_PLAYING);


                }
                else
                {
                    // An actor that is already visible is not teleported. It travels to the hit
                    // through DoParabola and is then returned to idle.
                    testActors[ms_iChoiseActor].DoParabola(hit.Pose.position, 1.5f, 3);
                    testActors[ms_iChoiseActor].DoMoveStop();
                    testActors[ms_iChoiseActor].SetOnModel(false);
                    testActors[ms_iChoiseActor].PlayState(UNITSTATE.STATE_IDLE_PLAYING);
                }

                if (SingletonMono<TopMenu>.Instance != null)
                {
                    SingletonMono<TopMenu>.Instance.SetBalloonText(StringManager.GetString( 20200044 ));
                }
            }
        }
    }

    private void _QuitOnConnectionErrors()
    {
        // The flag makes the toast and the delayed quit happen once, even though the error status
        // persists on later frames.
        if (m_IsQuitting)
        {
            return;
        }

        // Quit if ARCore was unable to connect and give Unity some time for the toast to appear.
        if (Session.Status == SessionStatus.ErrorPermissionNotGranted)
        {
            GameUtil.ShowAndroidToastMessageFromARCore(StringManager.GetString( 20200036 ));
            m_IsQuitting = true;
            // Invoke finds DoQuit by its name as a string, so the two must match. The 0.5 s delay
            // gives the toast time to appear.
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

    
    public void HideSelectActor()
    {
        // Once the actor is hidden, the next tracked Update places it again at the fixed screen
        // point.
        if (ms_iChoiseActor >= 0 && testActors[ms_iChoiseActor].gameObject.activeSelf == true)
        {
            testActors[ms_iChoiseActor].ClearCurrentAniState(true);
            testActors[ms_iChoiseActor].gameObject.SetActive(false);
        }
    }
}
