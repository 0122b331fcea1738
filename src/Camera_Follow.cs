/*
 * Keeps the camera on an orbit around m_kTarget, set by yaw, pitch and zoom distance plus an
 * offset, and eases it there each frame. Process takes the camera transform and returns false when
 * there is no target. SetYawPitchZoomDuration tweens the orbit values in a coroutine run on the
 * caller.
 */
using UnityEngine;
using System.Collections;

public class Camera_Follow : CameraBase
{
    private Transform m_kOffsetTarget;

    private float m_fYaw = 180;
    private float m_fPitch = 40;
    private float m_fZoom = 8;
    private Vector3 m_vCameraOffset = new Vector3(0, 0.5f, 0);

    private Vector3 m_vLookAtPos = Vector3.zero;
    private Vector3 m_prevTargetPos = Vector3.zero;
    private Vector3 m_prevOffset = Vector3.zero;

    private MonoBehaviour m_kDurationCaller;
    private Coroutine m_kDurationCoroutine;

    public Camera_Follow()
    {
    }

    public void SetYawPitchZoom(float fYaw, float fPitch, float fZoom)
    {
        m_fYaw = fYaw;
        m_fPitch = fPitch;
        m_fZoom = fZoom;
    }

    /// <summary>
    /// Stops the previous tween on its own host first, so two coroutines don't write the orbit
    /// values at once.
    /// </summary>
    public void SetYawPitchZoomDuration(MonoBehaviour caller, float fYaw, float fPitch, float fZoom, float fDuration, float fStartDelay = 0.0f)
    {
        if (m_kDurationCaller != null && m_kDurationCoroutine != null)
            m_kDurationCaller.StopCoroutine(m_kDurationCoroutine);
        m_kDurationCaller = caller;
        m_kDurationCoroutine = caller.StartCoroutine(ProcessDuration(fYaw, fPitch, fZoom, fDuration, fStartDelay));
    }

    IEnumerator ProcessDuration(float fYaw, float fPitch, float fZoom, float duration, float startDelay)
    {
        if (startDelay > 0.0f)
        {
            yield return new WaitForSeconds(startDelay);
        }

        // Start values are read after the delay, so the tween begins from wherever the orbit is
        // then. With duration 0 the loop is skipped and the end values are set at once.
        float startYaw = m_fYaw;
        float startPitch = m_fPitch;
        float startZoom = m_fZoom;
        float elapsedTime = 0.0f;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // LerpAngle takes the short way round: yaw 350 to 10 passes through 0, not 180.
            m_fYaw = Mathf.LerpAngle(startYaw, fYaw, elapsedTime / duration);
            m_fPitch = Mathf.LerpAngle(startPitch, fPitch, elapsedTime / duration);
            m_fZoom = Mathf.Lerp(startZoom, fZoom, elapsedTime / duration);
            yield return null;
        }

        // 補間終了
        m_fYaw = fYaw;
        m_fPitch = fPitch;
        m_fZoom = fZoom;
    }

    public override bool Process(UnityEngine.Transform camera)
    {
        if (m_kTarget == null)
            return false;

        DragProcess();

        // While the drag timer is under one second, only the current position is recorded, so
        // easing later resumes from where the camera is.
        if (m_kDragTime.GetElapsedTime() < 1.0f)
        {
            m_vOldCamPos = camera.position;
            return true;
        }

        m_vLookAtPos = m_kTarget.transform.position;
        // Eases the look point toward the target; at 60 fps the factor is about 0.067 per frame.
        Vector3 vOverTgt = Vector3.Lerp(m_prevTargetPos, m_vLookAtPos, Mathf.Min(Time.deltaTime * 4.0f, 1.0f));
        camera.rotation = Quaternion.Euler(m_fPitch, m_fYaw, 0.0f);
        Vector3 vCameraOffset = m_vCameraOffset;

        // オフセット対象の方角へカメラオフセット
        Vector3 vOffset = Vector3.zero;
        if (m_kOffsetTarget != null)
        {
            // Shifts the camera 3 units horizontally toward the offset target.
            vOffset = (m_kOffsetTarget.position - vOverTgt).normalized;
            vOffset.y = 0.0f;
            vOffset *= 3.0f;
            vCameraOffset += vOffset;
        }

        Vector3 vLerpOffset = Vector3.Lerp(m_prevOffset, vCameraOffset, Mathf.Min(Time.deltaTime * 2.0f, 1.0f));
        m_prevOffset = vLerpOffset;

        // Backs off m_fZoom along the view direction, then adds the eased offset.
        Vector3 vDist = camera.rotation * new Vector3(0.0f, 0.0f, -m_fZoom) + vLerpOffset;
        Vector3 vPanPos = vOverTgt + vDist;

        camera.position = Vector3.Slerp(m_vOldCamPos, vPanPos, Time.deltaTime * 1.5f);

        m_vOldCamPos = camera.position;
        m_prevTargetPos = vOverTgt;

        return true;

    }
}
