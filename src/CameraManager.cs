/*
 * Drives the main camera through swappable workers and switches between anchor transforms placed
 * as children of this object. Start collects those children and picks the worker named by the
 * first one's CameraTypeValue, else Follow. Each Update eases the camera toward a newly chosen
 * anchor, runs the active worker when ProcessEnable is set, and applies a reserved change once its
 * timer expires. After a successful worker Process, a target that has moved more than 5 units from
 * the last check point makes the nearest anchor within 10 horizontal units take over.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraManager : SingletonMono<CameraManager> {
	public float DefaultZoom = 10;

	/// <summary>
	/// Active worker; Process and SetTarget go through it. It stays null until a ChangeWoker call
	/// assigns one, and Follow returns early without assigning when there is no target.
	/// </summary>
	CameraBase m_cameraWoker;

	Camera_JustAngle m_cameraWoker_JustAngle;
	Camera_Follow m_cameraWoker_Follow;
	Camera_KeyboardMove m_cameraWoker_Keyboard;

	public Transform m_kTarget;
	List<Transform> m_CameraList = new List<Transform>();
	bool m_bChanging = false;
	float m_fChagingDelta = 0.0f;
	Transform m_kTargetTransform = null;
	Vector3 m_vChangeHeroPos = Vector3.zero;
	Vector3 m_vChangeStartPos = Vector3.zero;

	public bool ProcessEnable = false;

	public static CameraType m_eCurCameType = CameraType.None;
	CameraType m_eReserveCameType = CameraType.None;
	float m_fChangeTargetTime = 1.0f;
	TimeHelper m_kChangeTimer;

	void Start() {
		m_kChangeTimer = new TimeHelper(true, true);

		m_eCurCameType = CameraType.None;

		m_cameraWoker_JustAngle = new Camera_JustAngle();
		m_cameraWoker_JustAngle.SetTarget(m_kTarget);
		m_cameraWoker_Follow = new Camera_Follow();
		m_cameraWoker_Follow.SetTarget(m_kTarget);
		m_cameraWoker_Keyboard = new Camera_KeyboardMove();

        m_CameraList.Clear();
        for (int index = 0; index < transform.childCount; ++index) {
            m_CameraList.Add(transform.GetChild(index));
        }

		if ( m_CameraList.Count > 0 ) {
			m_kTargetTransform = m_CameraList[0];
			CameraTypeValue kCamTypeValue = m_kTargetTransform.gameObject.GetComponent<CameraTypeValue>();
			if ( kCamTypeValue != null ) {
				ChangeWoker(kCamTypeValue.cameraType);
			} else {
				ChangeWoker(CameraType.Follow);
			}
		} else {
			ChangeWoker(CameraType.Follow);
		}

		if ( m_kTarget != null ) {
			m_vChangeHeroPos = m_kTarget.position;
		}
	}

	/// <summary>
	/// Schedules a worker change instead of applying it: Update calls ChangeWoker once the timer
	/// reset here passes fReserveTime. A second call before then replaces the pending type and
	/// restarts the wait.
	/// </summary>
	public void ChangeWokerReserve( CameraType eType, float fReserveTime = 2.0f ) {
		m_eReserveCameType = eType;
		m_fChangeTargetTime = fReserveTime;
		m_kChangeTimer.Reset();
	}

	public void ChangeWoker( CameraType eType ) {
		switch ( eType ) {
		case CameraType.JustAngle:
			m_cameraWoker = m_cameraWoker_JustAngle;
			m_cameraWoker.Init( Camera.main.transform );
			break;
		case CameraType.Follow:
			{
				if ( m_cameraWoker_Follow == null ) {
					return;
				}
				if ( m_kTarget == null ) {
					return;
				}
				m_cameraWoker = m_cameraWoker_Follow;
				m_cameraWoker.Init( Camera.main.transform );

				// Seed the follow worker with the camera's present yaw, pitch and distance from
				// the target, so the handover starts where the camera already is.
				Transform kCamTrans = Camera.main.transform;
				float fToZoom = ( kCamTrans.position - m_kTarget.position ).magnitude;
				float fYawDeg = kCamTrans.rotation.eulerAngles.y;
				float fPitchDeg = kCamTrans.rotation.eulerAngles.x;
				m_cameraWoker_Follow.SetYawPitchZoom( fYawDeg, fPitchDeg, fToZoom );

				// With an anchor selected, blend from there toward the anchor's angles and
				// distance over a duration of 2.0.
				if( m_kTargetTransform != null) {
					fToZoom = ( m_kTargetTransform.position - m_kTarget.position ).magnitude;
					fYawDeg = m_kTargetTransform.rotation.eulerAngles.y;
					fPitchDeg = m_kTargetTransform.rotation.eulerAngles.x;
					m_cameraWoker_Follow.SetYawPitchZoomDuration( this, fYawDeg, fPitchDeg, fToZoom, 2.0f );
				}
			}
			break;
		// Like Follow, this case returns without a target, and it takes yaw from the forward
		// vector through GameUtil.CalcYawDeg2 rather than from Euler angles.
		case CameraType.Follow2:
			if ( m_kTarget == null ) {
				return;
			}
			m_cameraWoker = m_cameraWoker_Follow;
			m_cameraWoker.Init( Camera.main.transform );

			Transform kCamTrans2 = Camera.main.transform;
			float fToZoom2 = ( kCamTrans2.position - m_kTarget.position ).magnitude;
			float fYawDeg2 = GameUtil.CalcYawDeg2(kCamTrans2.forward);
			float fPitchDeg2 = kCamTrans2.rotation.eulerAngles.x;
			m_cameraWoker_Follow.SetYawPitchZoom( fYawDeg2, fPitchDeg2, fToZoom2 );

			if ( m_kTargetTransform != null ) {
				fToZoom2 = ( m_kTargetTransform.position - m_kTarget.position ).magnitude;
				fYawDeg2 = GameUtil.CalcYawDeg2( m_kTargetTransform.forward );
				fPitchDeg2 = m_kTargetTransform.rotation.eulerAngles.x;
				m_cameraWoker_Follow.SetYawPitchZoomDuration( this, fYawDeg2, fPitchDeg2, fToZoom2, 2.0f );
			}
			break;
		case CameraType.Follow3:
			{
				if( m_cameraWoker_Follow == null ) {
					return;
				}
				if( m_kTarget == null ) {
					return;
				}
				m_cameraWoker = m_cameraWoker_Follow;
				m_cameraWoker.Init(Camera.main.transform);

				Transform kCamTrans3 = Camera.main.transform;

				// A negative DefaultZoom keeps the current camera-to-target distance; otherwise
				// the set value is used, so the default 10 snaps the distance to 10 with no blend.
				float zoom = 0.0f;
				if( DefaultZoom < 0f ) {
					zoom = (kCamTrans3.position - m_kTarget.position).magnitude;
				}
				else {
					zoom = DefaultZoom;
				}

				float yaw = kCamTrans3.rotation.eulerAngles.y;
				float pitch = kCamTrans3.rotation.eulerAngles.x;

				m_cameraWoker_Follow.SetYawPitchZoom(yaw, pitch, zoom);
			}
			break;
		case CameraType.KeyboardMove:
			// Clears the target on the outgoing worker and on both follow-style workers before the
			// keyboard worker takes over.
			SetTarget( null );
			m_cameraWoker = m_cameraWoker_Keyboard;
			m_cameraWoker.Init( Camera.main.transform );
			break;
		}

		m_eCurCameType = eType;
	}
	void Update() {
		if ( m_bChanging && m_kTargetTransform != null ) {
			SwitchCameraInterp( Camera.main, m_kTargetTransform, 1.0f );
		}

		if ( ProcessEnable ) {
			Process( Camera.main );
		}

		if ( m_eReserveCameType != CameraType.None && m_kChangeTimer.GetElapsedTime() >= m_fChangeTargetTime ) {
			ChangeWoker( m_eReserveCameType );
			m_eReserveCameType = CameraType.None;
		}
	}

	public void Process( Camera mainCamera ) {
		// 1. Process
		bool bResult = false;
		if ( m_cameraWoker != null && mainCamera != null ) {
			bResult = m_cameraWoker.Process( mainCamera.transform );
		}

		// A false result from the worker, or having no worker or camera, falls back to Follow;
		// anchor switching is only checked on success.
		if ( bResult ) {
			SwitchCheckUpdate( mainCamera );
		} else {
			ChangeWoker( CameraType.Follow);
		}
	}
	void SwitchCheckUpdate( Camera mainCamera ) {
		// Switching needs at least two anchors and waits while an interpolation is still running.
		if ( m_CameraList == null || m_CameraList.Count <= 1 ) {
			return;
		}

		if ( m_bChanging == true ) {
			return;
		}

		float fDistCheck = 0.0f;
		if ( m_kTarget != null ) {
			fDistCheck = ( m_vChangeHeroPos - m_kTarget.position ).sqrMagnitude;
		} else {
			fDistCheck = ( m_vChangeHeroPos - mainCamera.transform.position ).sqrMagnitude;
		}
		// Squared distances avoid a square root: 25 is 5 units, so a target moving from (0,0,0) to
		// (4,0,4), squared 32, starts a new search. Without a target the camera position is
		// measured instead.
		if ( fDistCheck > 5.0f * 5.0f ) {
			SwitchCamera( Camera.main );
		}
	}
	void SwitchCamera( Camera mainCamera ) {
		if ( m_CameraList == null || m_CameraList.Count == 0 ) {
			return;
		}

		Transform targetTrans = null;
		if ( m_kTarget != null ) {
			m_vChangeHeroPos = m_kTarget.position;
			targetTrans = m_kTarget;
		} else {
			m_vChangeHeroPos = mainCamera.transform.position;
			targetTrans = mainCamera.transform;
		}

		// 2. 캐릭터 위치를 기준으로 가장 가까운 Cam의 Woker 로 전환.
		Transform kChangeTrans = null;
		// A negative minimum means no anchor has been accepted yet, so the first one within range
		// always wins.
		float fLenMin = -1.0f;
		for ( int i=0; i < m_CameraList.Count; i++ )
		{
			Vector3 camVec = m_CameraList[i].position;
			Vector3 targetVec = targetTrans.position;
			// 높이는 무시.
			camVec.y = 0.0f;
			targetVec.y = 0.0f;

			float fLen = ( camVec - targetVec ).sqrMagnitude;
			// Anchors more than 10 units away horizontally are skipped; an anchor at (3,50,4)
			// against a target at the origin gives 25 and qualifies despite its height.
			if ( fLen > 10.0f * 10.0f )	{
				continue;
			}
			if ( fLen < fLenMin || fLenMin < 0.0f ) {
				fLenMin = fLen;
				kChangeTrans = m_CameraList[i];
			}
		}

		// 3. 카메라 바뀌기 시작.
		if ( kChangeTrans != null && m_kTargetTransform != kChangeTrans ) {
			// Only a Follow anchor starts the position blend; other types, or an anchor without
			// CameraTypeValue, change the worker without moving the camera here.
			m_kTargetTransform = kChangeTrans;
			CameraTypeValue kCamTypeValue = m_kTargetTransform.gameObject.GetComponent<CameraTypeValue>();
			if ( kCamTypeValue != null ) {
				ChangeWoker( kCamTypeValue.cameraType );
				if ( kCamTypeValue.cameraType == CameraType.Follow ) {
					m_bChanging = true;
				}
			} else {
				ChangeWoker( CameraType.Follow );
			}
			m_fChagingDelta = 0.0f;
			m_vChangeStartPos = mainCamera.transform.position;			
		} else if ( m_kTargetTransform != null && kChangeTrans == null ) {
			// No anchor in range while one was active: drop it and return to plain Follow.
			m_kTargetTransform = null;
			ChangeWoker( CameraType.Follow );
		}
	}
	void SwitchCameraInterp( Camera mainCamera, Transform to, float fSpeed = 1.0f ) {
		Vector3 toPos = to.position;
		// At fSpeed 1 the blend takes about one second of smoothed frame time; past 1 it is
		// clamped, the change ends, and the check point resets to the target's position.
		m_fChagingDelta += Time.smoothDeltaTime * fSpeed;
		if ( m_fChagingDelta > 1.0f ) {
			m_fChagingDelta = 1.0f;
			m_bChanging = false;
			m_vChangeHeroPos = m_kTarget.transform.position;
		}
		Vector3 lerpVec = Vector3.Lerp( m_vChangeStartPos, toPos, m_fChagingDelta );
		mainCamera.transform.position = lerpVec;
	}

	public void SetTarget(Transform kTarget)
	{
		// The active worker is updated first, then both follow-style workers, so the keyboard
		// worker only gets the target while it is active.
		if ( m_cameraWoker != null ) {
			m_cameraWoker.SetTarget( kTarget );
		}

		if ( m_cameraWoker_Follow != null ) {
			m_cameraWoker_Follow.SetTarget( kTarget );
		}

		if ( m_cameraWoker_JustAngle != null ) {
			m_cameraWoker_JustAngle.SetTarget( kTarget );
		}
		m_kTarget = kTarget;
	}

	public Transform GetTargetObject(){return m_kTarget;}

}
