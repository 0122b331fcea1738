/*
 * Each Process call turns the camera toward m_kTarget, but only while the target sits below the
 * camera at a moderate downward angle; otherwise it returns false and leaves the rotation
 * unchanged.
 */
using UnityEngine;

public class Camera_JustAngle : CameraBase
{
	Quaternion m_rotOld = Quaternion.identity;

	public Camera_JustAngle()
	{
	}

	public override bool Process(Transform camera)
	{
		if(null == m_kTarget)
		{
			return false;
		}

		Vector3 vDir = (m_kTarget.transform.position - camera.position);
		vDir.Normalize();

		float fDot = Vector3.Dot(vDir, -Vector3.up);
		Quaternion q = Quaternion.identity;
		// The dot product with straight down is 0 when the target is level with the camera and 1
		// when it is directly beneath it.
		if(fDot < 0.1f || fDot > 0.9f)
		{
			return false;
		}

		else
		{
			q = Quaternion.LookRotation(vDir);

			// Identity marks that no rotation has been stored yet, so the first call snaps to the
			// target and later calls blend.
			if(m_rotOld != Quaternion.identity)
			{
				camera.rotation = Quaternion.Slerp(m_rotOld, q, 0.8f);
			}
			else
			{
				camera.rotation = q;
			}

			m_rotOld = camera.rotation;
		}

		return true;
	}
}
