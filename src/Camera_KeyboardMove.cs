/*
 * Moves the controlled camera with the arrow keys: Process calls DragProcess, then MoveCam, which
 * shifts the camera along its own left/right and up/down directions, scaled by m_fSpeed and frame
 * time. The gyro members reorient the camera from the device attitude, and InitGyro stores a yaw
 * offset that GyroProcess subtracts.
 */
using UnityEngine;

// 초기 각도를 받아서 해당 각도에서 관리

public class Camera_KeyboardMove : CameraBase
{
	float initialYAngle;
	private float appliedGyroYAngle;
	private float calibrationYAngle;

	public override void Init(Transform camera)
	{
		base.Init(camera);
	}

	private void InitGyro()
	{
		Input.gyro.enabled = true; // 자이로 시스템 운용
		Application.targetFrameRate = 60;

		initialYAngle = m_kControlCamera.eulerAngles.y;
		// Worked example: a last gyro yaw of 100 and a camera yaw of 30 give an offset of 70, so
		// the next gyro yaw of 100 is turned back to 30.
		calibrationYAngle = appliedGyroYAngle - initialYAngle;
	}

	public override bool Process(Transform camera)
	{
		DragProcess();
		MoveCam(0);

		return true;
	}

	void GyroProcess()
	{
		if (null != m_kControlCamera)
		{
			m_kControlCamera.rotation = Input.gyro.attitude;
			m_kControlCamera.Rotate(0f, 0f, 180f, Space.Self);
			m_kControlCamera.Rotate(90f, 180f, 0f, Space.World);
			// The yaw is captured before the calibration turn, so InitGyro works from the
			// uncorrected gyro heading.
			appliedGyroYAngle = m_kControlCamera.eulerAngles.y;
			m_kControlCamera.Rotate(0f, -calibrationYAngle, 0f, Space.World);
		}
	}

	public void MoveCamDir(Vector3 vDir)
	{
		m_kControlCamera.transform.position = m_kControlCamera.transform.position + vDir;
	}

	public void MoveCam(int iDir)
	{
		Vector3 pos = m_kControlCamera.transform.position;
		bool bMove = false;
		if (Input.GetKey(KeyCode.LeftArrow))
		{
			//  카메라 앞 벡터 얻어오기
			Vector3 v = Vector3.Cross(m_kControlCamera.forward, Vector3.up);	// z벡터 외적 y벡터 => y벡터 수직인 x벡터
			v.y = 0;	// x벡터
			v.Normalize();
			// The cross product is zero when looking straight up or down, so the camera's left
			// (-right) is used instead.
			if (v == Vector3.zero)
			{
				v = -m_kControlCamera.right;
			}
			v = v * Time.deltaTime * m_fSpeed;
			pos += v;
			bMove = true;
		}
		if (Input.GetKey(KeyCode.RightArrow))
		{
			//  카메라 앞 벡터 얻어오기
			Vector3 v = Vector3.Cross(m_kControlCamera.forward, Vector3.up);	// z벡터 외적 y벡터 => y벡터 수직인 x벡터
			v.y = 0;	// x벡터
			v.Normalize();
			if (v == Vector3.zero)
			{
				v = -m_kControlCamera.right;
			}
			// Negating the left vector gives rightward movement.
			v = -v * Time.deltaTime * m_fSpeed;
			pos += v;
			bMove = true;
		}
		if (Input.GetKey(KeyCode.UpArrow))
		{
			Vector3 v = Vector3.Cross(m_kControlCamera.forward, Vector3.up);
			v.y = 0;
			v.Normalize();
			if (v == Vector3.zero)
			{
				v = -m_kControlCamera.right;
			}
			// Left crossed with forward gives the camera's own up direction, so Up moves along the
			// view's vertical rather than world Y.
			Vector3 vVertical = Vector3.Cross(v, m_kControlCamera.forward);
			v = vVertical * Time.deltaTime * m_fSpeed;
			pos += v;
			bMove = true;
		}
		if (Input.GetKey(KeyCode.DownArrow))
		{
			//  카메라 앞 벡터 얻어오기
			Vector3 v = Vector3.Cross(m_kControlCamera.forward, Vector3.up);	// z벡터 외적 y벡터 => y벡터 수직인 x벡터
			v.y = 0;	// x벡터
			v.Normalize();
			if (v == Vector3.zero)
			{
				v = -m_kControlCamera.right;
			}
			Vector3 vVertical = Vector3.Cross(v, m_kControlCamera.forward);
			v = -vVertical * Time.deltaTime * m_fSpeed;
			pos += v;
			bMove = true;
		}

		// Holding opposite keys cancels out, and with no key held the transform is not touched.
		if(bMove == true)
		{
			m_kControlCamera.transform.position = pos;
		}
	}
}
