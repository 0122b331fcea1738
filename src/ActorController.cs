/*
 * Turns pointer input into picking, moving and rotating of actors and props. Outside
 * GameMode_ARWorld_2, a Fire1 press on the floor layer only sends the hit point to the current
 * target actor. In that mode, Update_ARWorld2 runs a cycle tied together by m_kPickTarget. The
 * first held frame picks an actor or prop; later held frames move it when m_iCurEditorMode is 0
 * and rotate it otherwise. The first frame without the button releases it, resets all pick state
 * and may save. LateUpdate then lets CameraManager update the main camera.
 */
using UnityEngine;
using System.Collections;

public class ActorController : SingletonMono<ActorController>
{
    /// <summary>
    /// Physics layer masks with one bit each (8192 = 1 &lt;&lt; 13), so they can be OR-ed into a
    /// single raycast mask.
    /// </summary>
    public static int m_floorLayer = 8192;
    public static int m_actorLayer = 4096;
    public static int m_propLayer = 16384;
    public static int m_waterLayer = 16;
    public GameObject m_UIRoot = null;

    private Vector3 m_vFirstOffset = Vector3.zero;
    private Actor m_kTargetActor;
    private ActorProp m_kTargetProp;
    private Transform m_kPickTarget;
    /// <summary>
    /// -999 marks that no previous pointer sample exists; any value below -900 counts as unset.
    /// </summary>
    private float m_fLastWidthAxis = -999f;
    private float m_fLastHeightAxis = -999f;
    private PropFloor m_propFloor;

    private int m_iCurEditorMode = 0; //0= actor 1=floor


    /// <summary>
    /// When true, every release of a picked object calls ActorManager.Save.
    /// </summary>
    [SerializeField]
    private bool SaveMode = true;

    private IEnumerator Start()
    {
		StartCoroutine(BundleManager.instance.Initialize());
        Shader.SetGlobalFloat("_GlobalLightEstimation", 1f);
        m_kVoiceTimer = new TimeHelper(true, true);

        // The timer is reset after 3 s, so the first random voice comes no sooner than about 13 s
        // after Start.
        yield return new WaitForSeconds(3f);
        m_kVoiceTimer.Reset();
    }

    /// <summary>
    /// Kinematic state the picked prop had before it was forced kinematic; it is restored on
    /// release.
    /// </summary>
    private bool m_bOldRigidKinematic = true;

    void Update()
    {
		if ( BradevioGameManager.g_eMode != GameMode.GameMode_ARWorld_2){
			if ( Input.GetButtonDown( "Fire1" ) )
			{
				if ( Camera.main == null )
					return;

				if ( UICamera.selectedObject != m_UIRoot && UICamera.selectedObject != null ) 
                    return;

				Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );

				RaycastHit hit;
				// Only a target that is already set, for example through SetTarget, is moved. A
				// hit alone selects nothing.
				if (Physics.Raycast(ray, out hit , 1000, m_floorLayer))
				{
					if (m_kTargetActor !=null)
					{
						m_kTargetActor.SetFollowPosition(hit.point);
					}
				}
			}
		}
		else{
			Update_ARWorld2();
		}
    }

    void LateUpdate()
    {
		// Runs after every Update, so the camera reacts to positions changed in the same frame.
		if (SingletonMono<CameraManager>.Instance != null )
        {
            SingletonMono<CameraManager>.Instance.Process(Camera.main);
		}
    }

    void Update_ARWorld2_PickUnit()
    {
		Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
		RaycastHit hit;
		// Actors are tested before props, so an actor wins when both lie under the pointer.
		if (Physics.Raycast(ray, out hit , 1000, m_actorLayer))
		{
            m_kPickTarget = hit.transform;
            m_kTargetActor = m_kPickTarget.GetComponent<Actor>();
            if (m_kTargetActor != null)
            {
                m_iCurEditorMode = m_kTargetActor.GetEditorMode();
                m_kTargetActor.ClearPath();
                m_kTargetActor.SetGrabed(true);
                m_kTargetActor.OnActorPropOut();
                
                m_kTargetActor.Play3DVoice_Touch();
            }
            else
            {
                // A hit without an Actor still sets m_kPickTarget. Later held frames then find
                // nothing to move, and release just resets state.
                m_iCurEditorMode = 0;
            }
		}
        else if (Physics.Raycast(ray, out hit, 1000, m_propLayer))
        {
            m_kPickTarget = hit.transform;
            m_kTargetProp = m_kPickTarget.GetComponent<ActorProp>();
            if (m_kTargetProp != null)
            {
                // A rejected prop clears the pick, so the next held frame tries to pick again.
                if (m_kTargetProp.PickEnable == false)
                {
                    m_kPickTarget = null;
                    m_kTargetProp = null;
                    return;
                }

                // A prop with actors on it can be picked only when ActorOnPickEnable allows it.
                if (m_kTargetProp.ActorOnPickEnable == false && m_kTargetProp.GetActorCount() > 0 )
                {
                    m_kPickTarget = null;
                    m_kTargetProp = null;
                    return;
                }

                m_iCurEditorMode = m_kTargetProp.GetEditorMode();
                m_kTargetProp.SetGrabed(true);
                m_bOldRigidKinematic = m_kTargetProp.GetRigidKinematic();
                // The held prop is made kinematic so physics does not move it while it follows the
                // pointer.
                m_kTargetProp.SetRigidKinematic(true);
            }
            else
            {
                m_iCurEditorMode = 0;
            }
		}
	}

	void Update_ARWorld2_PickUnitControl(){
		Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
		if ( m_iCurEditorMode == 0 )
        {
			if (m_kTargetActor != null){
				//Water 속성의 Floor(잔디, 스톤) 땅을 추가.
				RaycastHit hit;
				//Gravity와 수영 속성을 위해 Floor, Prop, Water 레이어를 모두 인식합니다.
				if( Physics.Raycast(ray, out hit, 1000, m_floorLayer | m_propLayer | m_waterLayer) == true )
				{ 
                    // On a floor, the actor is moved under its toy root's actor root. The parent
                    // is compared first, so the root and origin refresh only run on a real change.
                    m_propFloor = hit.transform.GetComponent<PropFloor>();
                    m_kTargetActor.SetGrabedOnProp(false);
                    
                    if (m_propFloor != null)
                    {
                        Transform actorroot = m_propFloor.toyRoot.GetActorRoot();
                        if (m_kTargetActor.transform.parent != actorroot)
                        {
                            m_kTargetActor.transform.parent = actorroot;
                            m_kTargetActor.SetActorRoot(m_propFloor.toyRoot.GetActorRootComponent());
                            m_kTargetActor.SetOriginParentRefresh();
                        }
                        m_kTargetActor.OnActorPropOut();
                    }
                    else
                    {
                        // Without a PropFloor, the hit is checked for a prop. The actor is then
                        // put under the actor root of that prop's parent PropRoot.
                        ActorProp actorprop = hit.transform.GetComponent<ActorProp>();
                        if(actorprop != null)
                        {
                            PropRoot actorPropRoot = actorprop.transform.parent.GetComponent<PropRoot>();
                            if( actorPropRoot )
                            {
                                if (m_kTargetActor.transform.parent != actorPropRoot.toyRoot.GetActorRoot())
                                {
                                    m_kTargetActor.transform.parent = actorPropRoot.toyRoot.GetActorRoot();
                                    m_kTargetActor.SetOriginParentRefresh();
                                }
                                m_kTargetActor.SetActorRoot(actorPropRoot.toyRoot.GetActorRootComponent());
                            }

                            //카펫위 인형의 Y축 하락을 막기 위해 prop 위에 있는 상태로 설정합니다.
                            m_kTargetActor.SetGrabedOnProp(true);
                            
                        }
                    }

                    if ( m_kTargetActor.GetInWater() )      //물속일땐 위치 살짝 다운시킨다.
                    {
                        Vector3 vPos = hit.point;
                        // Example: with g_fPlaceScale 2, the actor sits 0.2 units below the water
                        // hit.
                        vPos.y -= 0.1f * GlobalConstant.g_fPlaceScale;
                        m_kTargetActor.transform.position = vPos;
                    }
                    else
                        m_kTargetActor.transform.position = hit.point;

                    // Kinematic is switched on for every held frame and switched off in
                    // Update_ARWorld2_PickUnitRelease.
                    ActorManager.SetAllKinematic(true);
                }
                else{
					// With no surface under the pointer, the target keeps its last position.
					m_propFloor = null;
				}
			}
            else if (m_kTargetProp != null)
            {
                RaycastHit hit;
                // The prop layer is left out, so the held prop cannot catch its own ray and lands
                // only on floor or water.
                if( Physics.Raycast(ray, out hit, 1000, m_floorLayer | m_waterLayer) == true )
                {
                    m_propFloor = hit.transform.GetComponent<PropFloor>();
                    if (m_propFloor != null)
                    {
                        Transform actorPropRoot = m_propFloor.toyRoot.GetActorPropRoot();
                        if (m_kTargetProp.transform.parent != actorPropRoot)
                        {
                            m_kTargetProp.transform.parent = actorPropRoot;
                            m_kTargetProp.SetPropRoot(m_propFloor.toyRoot.GetActorPropRootComponent());
                            ActorManager.RefreshActorParentFromProp();
                        }
                    }

                    m_kTargetProp.transform.position = hit.point;
                    ActorManager.SetAllKinematic(true);
                }
                else
                {
                    m_propFloor = null;
                }
            }
		}
		else
		{
			// The first rotate frame only records the pointer. Later frames rotate by the movement
			// since the previous frame.
			if (m_fLastWidthAxis < -900 )
			{
				m_fLastWidthAxis = Input.mousePosition.x;
				m_fLastHeightAxis = Input.mousePosition.y;
			}
			else
			{
				float fOffsetWidth = Input.mousePosition.x - m_fLastWidthAxis;
				float fOffsetHeight = Input.mousePosition.y - m_fLastHeightAxis;

				// Horizontal and vertical movement add into one yaw angle. For example, 10 px
				// right, 0 px up and deltaTime 0.02 give 10 * 0.02 * 30 = 6 degrees.
				Quaternion rot = Quaternion.Euler(0, (fOffsetHeight+fOffsetWidth) * Time.deltaTime * 30f, 0 );
				if (m_kTargetActor != null)
				{
					Vector3 toward = rot * m_kTargetActor.transform.forward;
					m_kTargetActor.SetModelRotate(toward, true);
					m_kTargetActor.SetEditorMode(1);
				}
                else if (m_kTargetProp != null)
                {
                    Vector3 toward = rot * m_kTargetProp.transform.forward;
                    m_kTargetProp.transform.forward = toward;
					m_kTargetProp.SetEditorMode(1);
				}
				
                ActorManager.SetAllKinematic(true);

				m_fLastWidthAxis = Input.mousePosition.x;
				m_fLastHeightAxis = Input.mousePosition.y;
			}
		}
	}

	void Update_ARWorld2_PickUnitRelease(){
		if ( m_kPickTarget != null )
        {
			// After a move, the target gets editor mode 1, the same value a rotation sets.
			if (m_iCurEditorMode == 0)
            {
                if (m_kTargetProp != null)
                {
                    m_kTargetProp.SetEditorMode(1);
                }

                if (m_kTargetActor != null)
                {
                    m_kTargetActor.SetEditorMode(1);
                }
			}

			if ( m_kTargetActor != null )
            {
				m_kTargetActor.SetGrabed(false);
                m_kTargetActor.SetGrabedOnProp(false);
                m_kTargetActor.PropCheckProcess(false);
            }

            if( m_kTargetProp != null)
            {
                m_kTargetProp.SetGrabed(false);
                m_kTargetProp.Play3DSound(0, false); 
                
                m_kTargetProp.SetRigidKinematic(m_bOldRigidKinematic);
            }

            // Undoes the SetAllKinematic(true) calls made while the target was held.
            ActorManager.SetAllKinematic(false);

			m_kPickTarget = null;
			m_kTargetActor = null;
            m_kTargetProp = null;
			m_iCurEditorMode = 0;
			m_vFirstOffset = Vector3.zero;
			// Back to the sentinel, so the next rotation starts by sampling the pointer.
			m_fLastWidthAxis = -999;
			m_fLastHeightAxis = -999;

			if ( SaveMode == true ){
				ActorManager.Save();
			}
		}
	}
    

    TimeHelper m_kVoiceTimer;
	void Update_ARWorld2()
	{
        // These early returns also skip the release branch, so a held target stays held while any
        // of them applies.
        if (BackMenuItem.m_OldItem != null)
            return;

        if (CameraBase.ms_bDraging)
            return;

        if (ARController_Toy_Base.ms_bENVTest == false && ARController_Toy_Base.ms_bFirstNaverPosition == true)
            return;

        //10초에 한번씩 인형 보이스 재생
        if (m_kVoiceTimer != null && m_kVoiceTimer.GetElapsedTime() > 10f) 
        {
            SingletonMonoDontDestroy<SoundManager>.Instance.PlayVoiceRandom();
            m_kVoiceTimer.Reset();
        }

        if ( Input.GetButton("Fire1")){
			if ( Camera.main == null )
				return;

			if ( UICamera.selectedObject != m_UIRoot && UICamera.selectedObject != null ) 
				return;

            // Every held frame restarts the timer, so voices only play after 10 s without the
            // button.
            if (m_kVoiceTimer != null)
                m_kVoiceTimer.Reset();

			if ( m_kPickTarget == null ){//누른 오브젝트가 없을 아무것도 없을경우.
				Update_ARWorld2_PickUnit();
			}
			else{ // 선택한 유닛을 드래그 하여 맵에 배치 합니다.
				Update_ARWorld2_PickUnitControl();
			}
		}
		else{ // Release
			// Runs on every frame without the button, and does nothing unless something is picked.
			Update_ARWorld2_PickUnitRelease();
		}
	}

    public void SetTarget( Actor kTarget, bool bCameraTarget = true )
    {
        m_kTargetActor = kTarget;
        // kTarget must be non-null when bCameraTarget is true, because its transform is read.
        if (bCameraTarget)
            SingletonMono<CameraManager>.Instance.SetTarget(kTarget.transform);
    }

    public Actor GetTarget()
    {
        return m_kTargetActor;
    }
/// <summary>
/// CameraBase.DragProcess checks this to keep the camera still while something is held.
/// </summary>
public Transform GetPickTarget()
    {
        return m_kPickTarget;
    }
}
