/*
 * A waypoint marker that hands actors over to its path. While an Actor-tagged collider stays in
 * its trigger, it starts that actor's path finding from this point and applies this point's
 * camera, shadow and voice settings. Awake takes the WayPointPath from the direct parent and, with
 * parentIsProp set, the ActorProp two or, failing that, three levels up. With such a prop, nothing
 * happens while it is grabbed, and actors riding a different prop are ignored.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour
{
    WayPointPath m_parent = null;
    ActorProp m_parentProp = null;

    public bool reverse = false;
    public float stayTime = 0;
	public int cameraFollow = 0; //0:아무 처리도 하지 않음.1:카메라 오토 모드 변경. 2:카메라 오토 모드 해제(있을 경우)
    public bool shadowOFF = false;
    public string voiceName = null;
    public int voiceRandomCount = 0;    // Wander voice 랜덤비율 설정 수

    [SerializeField]
    bool parentIsProp = true;

    void Awake()
    {
        // path-child-waypoint
        m_parent = transform.parent.GetComponent<WayPointPath>();

        // Awake needs a parent, and also a grandparent when parentIsProp is set.
        if (parentIsProp == true)
        {
            // path-prop-child-waypoint
            m_parentProp = transform.parent.parent.GetComponent<ActorProp>();
            if (m_parentProp == null)
            {
                m_parentProp = transform.parent.parent.parent.GetComponent<ActorProp>();
            }
        }
    }

    void OnEnable()
    {
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        // The first child is drawn cyan, the last magenta and the rest green; a lone child stays
        // green.
        if (transform.parent != null && transform.parent.childCount > 1)
        {
            //0번 WaypoPoint
            if (transform.parent.GetChild(0) == transform)
            {
                Gizmos.color = Color.cyan;
            }

            //마지막 WaypoPoint
            else if (transform.parent.GetChild(transform.parent.childCount - 1) == transform)
            {
                Gizmos.color = Color.magenta;
            }
        }
        
        Gizmos.DrawSphere(transform.position, 0.05f * GlobalConstant.g_fPlaceScale);
    }

    /// <summary>
    /// Returns true for any non-null actor.
    /// </summary>
    public bool EnableStayTime(Actor kTargetActor)
    {
        if (kTargetActor == null)
        {
            return false;
        }

        return true;
    }

    void OnTriggerStay(Collider other)
    {
        if (other.transform.parent == null) 
        {
            return;
        }

        if (other.transform.parent.parent == null) 
        {
            return;
        }

        //prop 이 On 그레이드면 실행하지 말자
        if (m_parentProp != null && m_parentProp.GetGraded()) 
        {
            return;
        }

        if (!other.gameObject.tag.Equals("Actor")) 
        {
            return;
        }

		// The Actor component is looked up four levels above the collider that carries the tag.
		Actor actor = other.transform.parent.parent.parent.parent.GetComponent<Actor> ();
        if (actor != null)
        {
            if (actor.GetGraded() == true)
            {
                return;
            }

            ActorProp kActorProp = actor.GetActorProp();
            if (kActorProp != null)
            {
                if (m_parentProp != null)
                {
                    if (kActorProp != m_parentProp == true)
                    {
                        return;
                    }
                }

                // Riders of props other than moveable ones are not routed.
                if (kActorProp.PropType != ActorPropType.Prop_Moveable)
                {
                    return;
                }
            }

            // Only actors without a path that are not spawning are routed, so staying in the
            // trigger over many physics steps does not restart a path already under way.
            if (actor.GetPathCount() == 0 && actor.GetCurState() != UNITSTATE.STATE_SPAWN)
            {

                actor.SetFluidReset();
                actor.FindPath(this);

                // Follow3 is only switched on when the camera has no target yet, and KeyboardMove
                // is only restored when Follow3 is the current mode.
                if (cameraFollow == 1)
                {
                    if (SingletonMono<CameraManager>.Instance != null && SingletonMono<CameraManager>.Instance.GetTargetObject() == null)
                    {
						SingletonMono<CameraManager>.Instance.SetTarget(actor.transform);                        
						SingletonMono<CameraManager>.Instance.ChangeWoker(CameraType.Follow3);
					}
                }
                else if (cameraFollow == 2)
                {
                    if (CameraManager.m_eCurCameType == CameraType.Follow3)
					{
                        if(SingletonMono<CameraManager>.Instance != null)
                        {
							SingletonMono<CameraManager>.Instance.ChangeWoker(CameraType.KeyboardMove);
						}
                    }
                }

                if (shadowOFF == true)
                {
                    actor.ShowShadow(false);
                }

                if ((voiceName != null) && (voiceName.Length > 0))
                {
                    if (voiceRandomCount == 0)
                    {
                        // RandomCount가 0이면 기존 이름
                        actor.Play3DVoice(voiceName, false, false, false);
                    }
                    else
                    {
                        // 랜덤 음성 요청
                        actor.Play3DVoice_Random(voiceName, voiceRandomCount, false, 1, false);
                    }
                }
            }
        }
    }

    public WayPointPath GetPathParent()
    {
        return m_parent;
    }


}
