/*
 * Holds the per-actor fields that the Actor movement, animation, prop and state-coroutine code
 * reads and writes every frame. Component references stay null until InitActor fills them in
 * Awake, and it also creates the timers and overrides several defaults.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Actor : Obstacle, IActorAvoider
{
    public int ActorIndex;

    /// <summary>
    /// The top entry is the playing animation state. UpdateAnimationState pops it when Process
    /// returns false and pushes its next state.
    /// </summary>
    Stack<ActorAniStateBase> stackAniState = new Stack<ActorAniStateBase>();
    ActorAniStateGlobalProperty aniProperty;

    /// <summary>
    /// FindPath fills this list and m_iCurPathIndex walks it. While the list is non-empty,
    /// GetInWater returns false and idle switches to path movement.
    /// </summary>
    List<WayPoint> m_listWayPoint = new List<WayPoint>();
    Vector3 m_vPathDir = Vector3.zero;

    public bool UseGravity = true;
    float m_fGravityFactor = 1.0f;

    int m_iTouchVoice;

    int m_iCurPathIndex;

    Animation m_animation = null;
    CharacterController m_charControler = null;
    BoxCollider m_boxCollider = null;
    Rigidbody m_rigidBody = null;
    Transform m_modelObject = null;
    Transform m_originParent = null;
    GameObject m_actorUI = null;
    ActorProp m_actorProp = null;
    ActorRoot m_actorRoot = null;
    BuoyancyToolkit.BuoyancyForce m_buoyancyForce;
    SimpleMaterialControl m_matController = null;

    Vector3 m_vMoveVelocity = Vector3.zero;
    Vector3 m_vJumpVelocity = Vector3.zero;
    Vector3 m_vMoveDir = Vector3.zero;
    Vector3 m_vVelocity = Vector3.zero;
    Vector3 m_vAccel = Vector3.zero;
    Vector3 m_vForceDir = Vector3.zero;
    Vector3 m_vFollowPos = Vector3.zero;
    Vector3 m_vOldFollowPos = Vector3.zero;
    Vector3 m_vCenter = Vector3.zero;
    Vector3 m_vActorPropStartPos = Vector3.zero;
    Vector3 m_vActorPropPos = Vector3.zero;
    Vector3 m_vActorPropStartFoward = Vector3.zero;
    Vector3 m_vActorPropFoward = Vector3.zero;
    Vector3 m_vActorPropOnForward = Vector3.zero;
    Vector3 m_vActorPropOnStartPos = Vector3.zero;

    float m_fMoveSpeed = 0.4f;
    Quaternion m_qOldRotationObject = Quaternion.identity;
    Vector3 m_vModelRot = Vector3.zero;
    /// <summary>
    /// A value of 1 means the turn is finished. SetModelRotate resets it to 0, and RotateUpdate
    /// adds m_fRotateSpeed per second as the slerp factor. With InitActor's speed of 4, a turn
    /// finishes in 0.25 s.
    /// </summary>
    float m_fRotateDeltaTime = 1.0f;
    float m_fRotateSpeed = 2.0f;

    float m_fMoveTargetSpeed;
    float m_fMoveAccel;

    /// <summary>
    /// This push decays by m_fForceDrag per second and is clamped at 0. While it is above 0,
    /// GetEnableMove blocks DoMove.
    /// </summary>
    float m_fForce = 0.0f;
    float m_fForceDrag = 0.0f;

    Vector3 m_vSpawnPos = Vector3.zero;

    float m_fRadius = 1.0f;
    float m_fHeight = 1.0f;
    float m_fWidth = 1.0f;
    float m_fLength = 1.0f;
    /// <summary>
    /// InitActor resets this to 0.5. It is multiplied by g_fPlaceScale to get the length of the
    /// downward prop raycast.
    /// </summary>
    float m_fActorPropCheckDist = 100.0f;
    float m_fWanderRange = 2.0f;

    float m_fCurGroundHeight = 0.0f;

    Vector3 m_vFinalMoveDir = Vector3.zero;

    /// <summary>
    /// 0 means off. Mode 1 is cleared by EditorModeProcess after g_fEditorModeResetSec.
    /// </summary>
    int m_iEditorMode = 0;

    bool m_bDead = false;
    bool m_InTargetRange = false;
   
    bool m_bEnableBlowShadow = true;
    bool m_bGrabed = false;
    bool m_bGrabedOnProp = false;
    bool m_bOnModel = false;
    bool m_bInWater = false;
    bool m_bVoiceCall = false;
    bool m_bFinalForce = false;


    UNITSTATE m_eState = UNITSTATE.STATE_NOTHING;

    TimeHelper m_kStateTimer = null;
    TimeHelper m_kStateLogicTimer = null;
    TimeHelper m_kAvoidTimer = null;
    TimeHelper m_kEditorModeTimer = null;
    TimeHelper m_kActorPropCheckTimer = null;
    TimeHelper m_kWaterCheckTimer = null;

    

    Transform m_kFollowTarget;
    PropDummyPos m_kAttachDummy;
    SoundObject m_soundObject;


    /// <summary>
    /// When m_fWaterJamsuDist is non-zero, STATE_WANDER picks a random height between level minus
    /// that distance and level, then scales it by g_fPlaceScale.
    /// </summary>
    [SerializeField]
    float m_fWaterLevel = -0.1f;
    [SerializeField]
    float m_fWaterJamsuDist = 0.0f;

    [SerializeField]
    float m_AvoidanceDistance = 3f;	// how far to look ahead for obstacles

    [SerializeField]
    float m_AvoidanceAngle = 90f;	// the angle around ahead of the boid to avoid

    [SerializeField]
    float m_AvoidanceStrength = 4f;	// the amount of force the avoidance has in our steering

    [SerializeField]
    float m_AvoidancePower = 0.1f;	// how quickly we avoid 
    [SerializeField]
    float m_AvoidancePersistance = 1f;	// how long we keep avoiding the obstacle after we last see it

    /// <summary>
    /// In the follow states, the actor counts as arrived when it is closer than this distance.
    /// </summary>
    public float waypointDistance = 0.5f;

    List<GameObject> m_listFX;

    /// <summary>
    /// While this is true, ProcessParabola sets the position and ActorBaseTransformProcess returns
    /// early.
    /// </summary>
    bool m_bStartParabola = false;
    
    float m_fMaxParabolicTime = 0;
    Vector3 m_vParabolaStartPos = Vector3.zero;
    Vector3 m_vParabolaTargetPos = Vector3.zero;
    float m_fParabolaDist;
    TimeHelper m_kParabolaTimer;
    float m_fParabolicRate = 1.0f;
    float m_fParabolaSpeed = 1.0f;

}
