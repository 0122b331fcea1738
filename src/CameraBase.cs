/*
 * Base for camera controllers that are plain objects, not components. Init stores the camera
 * transform and derives the drag speed from the saved preference, and Process is the override
 * point. The protected DragProcess moves the camera from one-finger touch drags, and
 * KeyBoardProcess moves it from arrow keys and the scroll wheel. Both reset m_kDragTime whenever
 * they move the camera. DragProcess also sets ms_bDraging, which ActorController reads to skip
 * picking during a drag.
 */
using UnityEngine;
using System;

public class CameraBase
{
    public static float ms_fDragSpeed = 0.15f;
    /// <summary>
    /// Static, so one value is shared by every camera instance.
    /// </summary>
    public static bool ms_bDraging = false;
    protected Transform m_kControlCamera = null;
    public Transform m_kTarget = null;

    protected float m_fSpeed = 10f;
    protected TimeHelper m_kDragTime = null;
    protected Vector3 m_vOldCamPos = Vector3.zero;

    //카메라 오브젝트를 초기화합니다.
    public virtual void Init( Transform camera)
    {
        m_kControlCamera = camera;
        // The timer is created only once, so calling Init again keeps the existing timer.
        if (m_kDragTime == null)
            m_kDragTime = new TimeHelper(true, true);

        m_vOldCamPos = camera.transform.position;        

        float fDragScale = PlayerPrefs.GetFloat("drag", 0.5f); 
        // With the default preference of 0.5, this gives 0.3 * 0.5 = 0.15, the same as the field's
        // initial value.
        ms_fDragSpeed = 0.3f * fDragScale;
    }

    //타겟을 설정합니다.
    public void SetTarget(Transform kTarget)
    {
        m_kTarget = kTarget;
    }

    //카메라를 계산합니다.
    //return 값이 true이면 기본 카메라 처리를 합니다.
    public virtual bool Process(Transform camera)
    {
        return true;
    }

    //카메라를 드랙합니다.
    protected void DragProcess()
    {
		if ( SingletonMono<ActorController>.Instance == null )
			return;

		// The camera does not drag while ActorController holds a picked object.
		if ( SingletonMono<ActorController>.Instance.GetPickTarget() != null )
			return;

        if ( m_kControlCamera == null )
			return;

        if ( UICamera.selectedObject != SingletonMono<ActorController>.Instance.m_UIRoot && UICamera.selectedObject != null )
			return;

        // Cleared only after the guards above pass; an early return leaves the previous value in
        // place.
        ms_bDraging = false;
        Vector2 delta = Vector2.zero;
        if (Input.touchCount > 0)
        { 
            Vector3 toward = m_kControlCamera.position;

            // Only a single-finger move produces a delta; with two or more fingers delta stays
            // zero, yet the position is still written and the flag still set.
            if (Input.touchCount == 1)
            { 
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    delta = Input.GetTouch(0).deltaPosition;
                }
            }

            // The camera is not moved when it sits exactly at the world origin.
            if (toward != Vector3.zero)
            {
                // For a camera facing +Z, Cross(forward, up) is (-1, 0, 0), so a finger moving
                // right moves the camera left and the scene seems to follow the finger. Neither
                // vector is normalized, so both shrink as the camera pitches toward straight down.
                Vector3 newHorizontal = Vector3.Cross(m_kControlCamera.forward, Vector3.up);
                newHorizontal.y = 0f;
                Vector3 newVertical = m_kControlCamera.forward;
                newVertical.y = 0f;


                toward += newHorizontal * delta.x * Time.deltaTime * ms_fDragSpeed;
                toward += -newVertical * delta.y * Time.deltaTime * ms_fDragSpeed;
                
                m_kControlCamera.position = toward;
                ms_bDraging = true;
                m_kDragTime.Reset();
            }
        }
    }

    //키보드 콘트롤 입니다.
    protected void KeyBoardProcess(Transform camera)
    {
        Vector3 toward = camera.transform.position;
        bool bProcess = false;

        if (Input.GetKey(KeyCode.LeftArrow))
        {
            Vector3 newHorizontal = Vector3.Cross(camera.forward, Vector3.up);
            newHorizontal.y = 0f;
            newHorizontal.Normalize();
            // Looking straight up or down makes the cross product zero, so -camera.right is used
            // instead.
            if (newHorizontal == Vector3.zero)
                newHorizontal = -camera.right;
            newHorizontal = newHorizontal * Time.deltaTime * m_fSpeed;
            toward = toward + newHorizontal;
            bProcess = true;
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            Vector3 newHorizontal = Vector3.Cross(camera.forward, Vector3.up);
            newHorizontal.y = 0f;
            newHorizontal.Normalize();
            if (newHorizontal == Vector3.zero)
                newHorizontal = -camera.right;
            newHorizontal = -newHorizontal * Time.deltaTime * m_fSpeed;
            toward = toward + newHorizontal;
            bProcess = true;
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            Vector3 newHorizontal = Vector3.Cross(camera.forward, Vector3.up);
            newHorizontal.y = 0f;
            newHorizontal.Normalize();
            if (newHorizontal == Vector3.zero)
                newHorizontal = -camera.right;
            // For a camera facing +Z, Cross((-1, 0, 0), (0, 0, 1)) is (0, 1, 0), so Up moves along
            // the camera's own up direction.
            Vector3 newVertical = Vector3.Cross(newHorizontal, camera.forward);
            newHorizontal = newVertical * Time.deltaTime * m_fSpeed;
            toward = toward + newHorizontal;
            bProcess = true;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            Vector3 newHorizontal = Vector3.Cross(camera.forward, Vector3.up);
            newHorizontal.y = 0f;
            newHorizontal.Normalize();
            if (newHorizontal == Vector3.zero)
                newHorizontal = -camera.right;
            Vector3 newVertical = Vector3.Cross(newHorizontal, camera.forward);
            newHorizontal = -newVertical * Time.deltaTime * m_fSpeed;
            toward = toward + newHorizontal;
            bProcess = true;
        }

        // Example: an axis value of 0.1 at deltaTime 0.016 gives 0.1 * 1000 * 0.016 = 1.6 units
        // along the camera's forward.
        float scroll = Input.GetAxis("Mouse ScrollWheel") * 1000 * Time.deltaTime;
        if (scroll != 0)
        {
            Vector3 newForward = camera.transform.rotation * new Vector3(0, 0, scroll);
            toward = toward + newForward;
            bProcess = true;
        }

        // Keys combine within one frame. The position is written and the drag timer reset only if
        // something moved.
        if (bProcess)
        {
            camera.transform.position = toward;
            m_kDragTime.Reset();
        }
    }
}
