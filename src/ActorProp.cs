/*
 * Runs a placed prop. Awake calls ActorManager.AddActorProp and caches the prop's components, and
 * Start pushes the idle animation state and starts STATE_IDLE. PlayState swaps coroutines named
 * after PROPSTATE values, stopping the current one before starting the next, so each state method
 * must be named exactly like its enum value. The state coroutines read the grab flag, the editor
 * mode and the rider count to decide between playing in place, wandering and following the
 * waypoint path. Each frame, Update advances a stack of animation-state objects that those
 * coroutines push and clear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum ActorPropType
{
    Prop_Moveable = 0,	//움직이거니 스스로 움직이는 것들
    Prop_Attach = 1,
    Prop_Physics = 2,	//충돌최적화를 위해 prop 계산용
};

public enum ActorPropKind
{
    Prop_Normal = 0,    //평상시 객체
    Prop_Sit = 1,
    Prop_Lie = 2,
    Prop_Floaing = 3,
    Prop_Dance = 4,
    Prop_Angry = 5,
    Prop_Love = 6,
    Prop_Happy = 7,
};

public enum ActorPropAniType
{
	Prop_Ani_Play = 0,
	Prop_Ani_PlayStep = 1,
	Prop_Ani_PlayStartEnd = 2,
};

public enum ActorPropJongryu
{
	None = 0,
	BeachBall = 1,
	Bed = 2,
	Bench = 3,
	Bench2 = 4,
	Bench2_Small = 5,
	Bird_Yellow = 6,
	Boat01 = 7,
	Boat02 = 8,
	BoatTube = 9,
	Bus = 10,
	BusStation = 11,
	BusStation_Small = 12,
	Cat_Black = 13,
	Cat_Tiger = 14,
	Chair = 15,
	Chair2 = 16,
	DuckTube = 17,
	Frank = 18,
	Gani_Bung = 19,
	Heart_Bung = 20,
	Lani_Bung = 21,
	MerryGround = 22,
	PoolSlide = 23,
	RoadEnd_Sign = 24,
	Rug = 25,
	SeaSaw = 26,
	Sink = 27,
	Slide = 28,
	SmallBoat = 29,
	SpringBird = 30,
	SpringWhale = 31,
	Stair = 32,
	Stair_Big = 33,
	Swing = 34,
	Table = 35,
	Table3 = 36,
	Tayo = 37,
	Tayo_Bung = 38,
	Wardrobe = 39,
};

// A placed prop of a toy (seat, swing, vehicle, ...): the prop-side counterpart of Actor. Actors
// ride it, it plays its animation while ridden, moves along its PropWayPointPath and can wander.
public class ActorProp : MonoBehaviour
{
    public ActorPropType PropType = ActorPropType.Prop_Moveable;
    public ActorPropKind PropKind = ActorPropKind.Prop_Normal;
    /// <summary>
    /// Chooses the play state DoPlayAniState pushes; any value other than PlayStep and PlayStartEnd
    /// gets the plain play state.
    /// </summary>
    public ActorPropAniType AniType = ActorPropAniType.Prop_Ani_Play;
    public bool PickEnable = true;
    public bool ActorOnPickEnable = true;
    public bool OnActorShadow = true;
    public float OnActorXAngle = 0f;
    public bool PlaySoundOnce = false;

    [SerializeField]
    int ActorPropIndex = 1;
    [SerializeField]
    ActorPropJongryu Jongryu = ActorPropJongryu.None;
    [SerializeField]
    bool FollowCamera = false;
    [SerializeField]
    PropWayPointPath WayPointPath = null;
    [SerializeField]
    float MoveSpeed = 0.5f;
    // 0 keeps the prop in place; above 0 it wanders that far while nobody rides it.
    [SerializeField]
    float WanderRange = 0f;

    /// <summary>
    /// The top of the stack is the running animation state; UpdateAnimationState processes only the
    /// top, and a state it covers stays underneath until the top is popped or the stack is cleared.
    /// </summary>
    Stack<ActorPropAniStateBase> stackAniState = new Stack<ActorPropAniStateBase>();
    /// <summary>
    /// Shared by every state object that DoAnimationState creates; it is built once and then only
    /// refreshed by InitAnimationState.
    /// </summary>
    ActorPropAniStateGlobalProperty aniProperty;

    /// <summary>
    /// Riders of this prop; AddActorCount keeps duplicates out, so the count is the number of
    /// distinct actors.
    /// </summary>
    List<Actor> m_listOnActor = new List<Actor>();

    Animation m_animation = null;
    Rigidbody m_rigidBody = null;
    SimpleMaterialControl m_matController = null;
    SoundObject m_soundObject = null;
    PropDummyPosRoot m_kDummyRoot = null;
    PropRoot m_kPropRoot = null;

    /// <summary>
    /// 0 is normal play; STATE_IDLE starts nothing while it is above 0, and EditorModeProcess only
    /// ever drops the value 1 back to 0.
    /// </summary>
    int m_iEditorMode = 0;
    bool m_bGrabed = false;
    bool m_bEnableBlowShadow = true;

    PROPSTATE m_eState = PROPSTATE.STATE_NONE;

    /// <summary>
    /// Reset by every PlayState, so its elapsed time is the time spent in the current state.
    /// </summary>
    TimeHelper m_kStateTimer = null;
    TimeHelper m_kEditorModeTimer = null;

    void Awake()
    {
        ActorManager.AddActorProp(this);

        InitActorProp();
    }

    void Start()
    {
        // Idle is pushed before STATE_IDLE starts, so that coroutine finds a current animation
        // state and does not wait for a clip to end.
        StartBaseAniState();
        PlayState(PROPSTATE.STATE_IDLE);
    }

    void InitActorProp()
    {
        // Components are searched in children, but the PropRoot only on the direct parent;
        // SetPropRoot can replace it later.
        m_animation = gameObject.GetComponentInChildren<Animation>();
        m_rigidBody = gameObject.GetComponentInChildren<Rigidbody>();
        m_matController = gameObject.GetComponentInChildren<SimpleMaterialControl>();
        m_soundObject = gameObject.GetComponent<SoundObject>();
        m_kDummyRoot = gameObject.GetComponentInChildren<PropDummyPosRoot>();
        if (transform.parent != null)
        {
            m_kPropRoot = transform.parent.GetComponent<PropRoot>();
        }
        if (m_matController != null)
        {
            m_matController.Init();
        }

        // Must follow the Animation lookup, because the shared property object takes m_animation.
        InitAnimationState();

        // Both timers run on Time.time and start counting at once.
        m_kStateTimer = new TimeHelper(true, true);
        m_kEditorModeTimer = new TimeHelper(true, true);
    }

    #region AnimationState
    void InitAnimationState()
    {
        if (aniProperty == null)
        {
            // Created only on the first call; later calls just point it at the current Animation.
            aniProperty = new ActorPropAniStateGlobalProperty(this, m_animation);
        }
        else
        {
            aniProperty._kAni = m_animation;
        }
        aniProperty._bPlaySoundOnce = PlaySoundOnce;
        // Dropped states get no End call here.
        stackAniState.Clear();
    }

    public void StartBaseAniState()
    {
        stackAniState.Clear();
        DoAnimationState(eActorPropAnimationState.ACTORPROP_ANISTATE_IDLE);
    }

    void UpdateAnimationState()
    {
        // Process returning false means the top state is done. It is ended and popped, and its
        // next state, if any, is pushed through DoAnimationState, where the state now on top
        // counts as the previous one.
        if (stackAniState.Count > 0)
        {
            ActorPropAniStateBase curAniState = stackAniState.Peek();
            bool bPlaying = curAniState.Process();
            if (bPlaying == false)
            {
                curAniState.End();
                eActorPropAnimationState next = curAniState.GetNextState();
                stackAniState.Pop();
                if (next != eActorPropAnimationState.ACTORPROP_ANISTATE_NOTHING)
                {
                    DoAnimationState(next);
                }
            }
        }
    }

    public void DoAnimationState(eActorPropAnimationState eState)
    {
        // Without an Animation component nothing is ever pushed, so the stack stays empty and
        // GetCurAniState returns null.
        if (m_animation == null)
        {
            return;
        }

        ActorPropAniStateBase newState = null;
        // NOTHING and any unlisted value leave newState null and change nothing.
        switch (eState)
        {
            case eActorPropAnimationState.ACTORPROP_ANISTATE_IDLE:
                newState = new ActorPropAniState_Idle(aniProperty);
                break;
            case eActorPropAnimationState.ACTORPROP_ANISTATE_SPAWN:
                newState = new ActorPropAniState_Spawn(aniProperty);
                break;
            case eActorPropAnimationState.ACTORPROP_ANISTATE_PLAY:
                newState = new ActorPropAniState_Play(aniProperty);
                break;
            case eActorPropAnimationState.ACTORPROP_ANISTATE_PLAYSTEP:
                newState = new ActorPropAniState_PlayStep(aniProperty);
                break;
            case eActorPropAnimationState.ACTORPROP_ANISTATE_PLAYSTARTEND:
                newState = new ActorPropAniState_PlayStartEnd(aniProperty);
                break;
            case eActorPropAnimationState.ACTORPROP_ANISTATE_OPEN:
                newState = new ActorPropAniState_Open(aniProperty);
                break;
            case eActorPropAnimationState.ACTORPROP_ANISTATE_CLOSE:
                newState = new ActorPropAniState_Close(aniProperty);
                break;
        }
        if (newState != null)
        {
            // The new state decides what happens to the one it covers: all-clear empties the
            // stack, prev-clear pops the top without calling its End, and otherwise the top is
            // ended with SetDontPrevDir(true) but kept underneath.
            if (stackAniState.Count > 0)
            {
                if (newState.GetIsAllClear())
                {
                    stackAniState.Clear();
                }
                else if (newState.GetIsPrevClear())
                {
                    stackAniState.Pop();
                }
                else
                {
                    ActorPropAniStateBase prevAniState = stackAniState.Peek();
                    if (prevAniState != null)
                    {
                        prevAniState.SetDontPrevDir(true);
                        prevAniState.End();
                    }
                }
            }
            // The clear flags are read before Start, and Start runs before the state becomes the
            // top.
            newState.Start();
            stackAniState.Push(newState);
        }
    }

    public ActorPropAniStateBase GetCurAniState()
    {
        if (stackAniState.Count > 0)
        {
            return stackAniState.Peek();
        }
        return null;
    }

    // The play animation of this prop, chosen by AniType, on a fresh stack so that play cycles do
    // not pile up states.
    void DoPlayAniState()
    {
        stackAniState.Clear();
        if (AniType == ActorPropAniType.Prop_Ani_PlayStep)
        {
            DoAnimationState(eActorPropAnimationState.ACTORPROP_ANISTATE_PLAYSTEP);
        }
        else if (AniType == ActorPropAniType.Prop_Ani_PlayStartEnd)
        {
            DoAnimationState(eActorPropAnimationState.ACTORPROP_ANISTATE_PLAYSTARTEND);
        }
        else
        {
            DoAnimationState(eActorPropAnimationState.ACTORPROP_ANISTATE_PLAY);
        }
    }

    // Start/end plays its end clip and goes to idle by itself once _bPlayStop is set (its looped
    // sound is stopped here, as the state has no End of its own); play and step are ended here
    // (step plays its end clip) and STATE_IDLE brings back the idle clip.
    void EndPlayAniState()
    {
        ActorPropAniStateBase curState = GetCurAniState();
        // An empty stack, as with no Animation component, leaves nothing to end.
        if (curState == null)
            return;

        eActorPropAnimationState eCur = curState.GetState();
        if (eCur == eActorPropAnimationState.ACTORPROP_ANISTATE_PLAYSTARTEND)
        {
            aniProperty._bPlayStop = true;
            StopSound();
        }
        else if (eCur == eActorPropAnimationState.ACTORPROP_ANISTATE_PLAY ||
                 eCur == eActorPropAnimationState.ACTORPROP_ANISTATE_PLAYSTEP)
        {
            curState.End();
            // The stack is left empty; STATE_IDLE then waits until the last clip stops before it
            // pushes idle.
            stackAniState.Clear();
        }
    }
    #endregion AnimationState

    #region Property
    public int GetActorPropIndex()
    {
        return ActorPropIndex;
    }

    public ActorPropJongryu GetJongryu()
    {
        return Jongryu;
    }

    public bool GetFollowCamera()
    {
        return FollowCamera;
    }

    public void AddActorCount(Actor kActor)
    {
        // Repeated adds are ignored, and removing an actor that is not on the list does nothing.
        if (m_listOnActor.Contains(kActor) == false)
        {
            m_listOnActor.Add(kActor);
        }
    }

    public void SubActorCount(Actor kActor)
    {
        m_listOnActor.Remove(kActor);
    }

    public int GetActorCount()
    {
        return m_listOnActor.Count;
    }

    public PropDummyPos GetNearestDummyPos(Vector3 vPos)
    {
        if (m_kDummyRoot != null)
        {
            return m_kDummyRoot.FindNeareastPoint(vPos);
        }
        return null;
    }

    public PropRoot GetPropRoot()
    {
        return m_kPropRoot;
    }

    public void SetPropRoot(PropRoot kRoot)
    {
        m_kPropRoot = kRoot;
    }

    /// <summary>
    /// Returns the grab flag; while it is true the state coroutines stop playing or moving and go
    /// back to idle.
    /// </summary>
    public bool GetGraded()
    {
        return m_bGrabed;
    }
    public void SetGrabed(bool bValue)
    {
        m_bGrabed = bValue;
    }

    public int GetEditorMode()
    {
        return m_iEditorMode;
    }
    /// <summary>
    /// Only the value 1 restarts the editor timer, so only mode 1 times out after
    /// GlobalConstant.g_fEditorModeResetSec.
    /// </summary>
    public void SetEditorMode(int iValue)
    {
        m_iEditorMode = iValue;
        if (iValue == 1)
        {
            m_kEditorModeTimer.Reset();
        }
    }

    void EditorModeProcess()
    {
        // Values above 1 pass this check too, but RotateEditorModeOff changes only mode 1.
        if (m_iEditorMode > 0 && m_kEditorModeTimer.GetElapsedTime() > GlobalConstant.g_fEditorModeResetSec)
        {
            RotateEditorModeOff();
        }
    }

    void RotateEditorModeOff()
    {
        if (m_iEditorMode == 1)
        {
            m_iEditorMode = 0;
        }
    }

    public bool GetRigidKinematic()
    {
        // Returns false when there is no Rigidbody, so SPAWN and PATH_MOVE later restore false,
        // which SetRigidKinematic then ignores.
        return m_rigidBody != null && m_rigidBody.isKinematic;
    }

    public void SetRigidKinematic(bool bValue)
    {
        if (m_rigidBody != null)
        {
            m_rigidBody.isKinematic = bValue;
        }
    }

    public SoundObject GetSoundObject()
    {
        return m_soundObject;
    }

    /// <summary>
    /// By default plays the first clip of the SoundObject, looped.
    /// </summary>
    public void Play3DSound(int iIndex = 0, bool bLoop = true)
    {
        if (m_soundObject != null)
        {
            m_soundObject.Play3D(iIndex, bLoop);
        }
    }

    public void StopSound()
    {
        if (m_soundObject != null)
        {
            m_soundObject.Stop();
        }
    }

    /// <summary>
    /// Material visibility and shadow are switched together.
    /// </summary>
    public void Show(bool bShow)
    {
        if (m_matController != null)
        {
            m_matController.Show(bShow);
        }
        ShowShadow(bShow);
    }

    public void EnableBlobShadow(bool bEnable)
    {
        m_bEnableBlowShadow = bEnable;
    }

    public void ShowShadow(bool bValue)
    {
        if (m_bEnableBlowShadow == false)
            return;
    }
    #endregion Property

    #region PropState
    public PROPSTATE GetCurState()
    {
        return m_eState;
    }

    public void PlayState(PROPSTATE eState)
    {
        // When the component is disabled, or the object or its parent is inactive, the request is
        // dropped and the running state keeps going.
        if (enabled == false)
        {
            return;
        }
        if (gameObject.activeSelf == false)
            return;
        if (transform.parent != null && transform.parent.gameObject.activeSelf == false)
            return;

        m_kStateTimer.Reset();

        if (m_eState != PROPSTATE.STATE_NONE)
        {
            // Coroutines are stopped and started by the enum value's name, so asking for the
            // current state again restarts it from the top.
            StopCoroutine(m_eState.ToString());
        }

        // StartCoroutine runs the new state up to its first yield before m_eState is assigned.
        StartCoroutine(eState.ToString());
        m_eState = eState;
    }

    IEnumerator STATE_IDLE()
    {
        // The wander delay is drawn once each time idle starts, for example 3.2 s; with nobody on
        // the prop, STATE_WANDER starts after 3.2 s of idle.
        float fDiceTime = UnityEngine.Random.Range(2.5f, 4.5f);

        yield return null;

        // After a play or step animation was ended, the idle clip comes back once the last clip is over.
        while (GetCurAniState() == null && m_animation != null && m_animation.isPlaying)
        {
            yield return null;
        }
        if (GetCurAniState() == null)
        {
            StartBaseAniState();
        }

        while (true)
        {
            if (GetGraded() == false && m_iEditorMode == 0)
            {
                if (GetActorCount() > 0)
                {
                    // Riders must stay more than one second after idle began before play or path
                    // movement starts.
                    if (m_kStateTimer.GetElapsedTime() > 1f)
                    {
                        // A route with somewhere to go from its nearest point is run; else the prop plays in place.
                        PropWayPoint kNearest = WayPointPath != null ? WayPointPath.FindNeareastPoint(transform.position) : null;
                        if (kNearest != null && WayPointPath.GetNextPoint(kNearest, kNearest.reverse) != null)
                        {
                            PlayState(PROPSTATE.STATE_PATH_MOVE);
                        }
                        else
                        {
                            PlayState(PROPSTATE.STATE_PLAY);
                        }
                    }
                }
                else if (WanderRange > 0f && m_kStateTimer.GetElapsedTime() > fDiceTime)
                {
                    PlayState(PROPSTATE.STATE_WANDER);
                }
            }
            yield return null;
        }
    }

    IEnumerator STATE_SPAWN()
    {
        // The prop stays hidden and kinematic while the toy root's effect plays; a missing
        // PropRoot or toyRoot ends the wait at once.
        bool bOldKinematic = GetRigidKinematic();
        SetRigidKinematic(true);
        Show(false);

        yield return null;

        while (true)
        {
            if (m_kPropRoot == null || m_kPropRoot.toyRoot == null || m_kPropRoot.toyRoot.IsFXPlay() == false)
            {
                break;
            }
            yield return null;
        }

        Show(true);
        // The spawn animation goes on a fresh stack, and the earlier kinematic setting is restored
        // before idle starts.
        stackAniState.Clear();
        DoAnimationState(eActorPropAnimationState.ACTORPROP_ANISTATE_SPAWN);
        SetRigidKinematic(bOldKinematic);
        PlayState(PROPSTATE.STATE_IDLE);
    }

    IEnumerator STATE_PLAY()
    {
        DoPlayAniState();

        yield return null;

        while (true)
        {
            // The check runs every frame; PlayState stops this coroutine by name, so the loop goes
            // no further.
            if (GetGraded() == true || GetActorCount() == 0)
            {
                EndPlayAniState();
                PlayState(PROPSTATE.STATE_IDLE);
            }
            yield return null;
        }
    }

    IEnumerator STATE_WANDER()
    {
        Vector3 destination = transform.position;
        // Random.Range on ints gives whole degrees from 0 to 359, which are converted to radians.
        float fWanderAngle = UnityEngine.Random.Range(0, 360) * Mathf.PI / 180f;
        // The distance is between 10% and 100% of WanderRange, scaled; with WanderRange 2 and
        // scale 1 it falls between 0.2 and 2.
        float fRealRange = UnityEngine.Random.Range(WanderRange * 0.1f, WanderRange) * GlobalConstant.g_fPlaceScale;
        // Angle 0 points along +z; at 90° sin is 1 and cos is 0, so the target lies fRealRange
        // along -x.
        destination.x += -Mathf.Sin(fWanderAngle) * fRealRange;
        destination.z += Mathf.Cos(fWanderAngle) * fRealRange;

        DoPlayAniState();

        yield return null;

        while (true)
        {
            // Because of short-circuiting, MoveToward moves the prop only while it is neither
            // grabbed nor ridden.
            if (GetGraded() == true || GetActorCount() > 0 || MoveToward(destination) == true)
            {
                EndPlayAniState();
                PlayState(PROPSTATE.STATE_IDLE);
            }
            yield return null;
        }
    }

    // Runs the path from the nearest point on, in the direction that point's reverse flag gives,
    // staying at each point for its stayTime.
    IEnumerator STATE_PATH_MOVE()
    {
        List<Vector3> listPos = new List<Vector3>();
        List<float> listStay = new List<float>();
        PropWayPoint kPoint = WayPointPath != null ? WayPointPath.FindNeareastPoint(transform.position) : null;
        // The direction is fixed once, from the starting point's reverse flag, for the whole run.
        bool bReverse = kPoint != null && kPoint.reverse;
        // The nearest point comes first, so the prop moves onto it before stepping along; the list
        // ends where GetNextPoint returns null.
        while (kPoint != null)
        {
            listPos.Add(kPoint.transform.position);
            listStay.Add(kPoint.stayTime);
            kPoint = WayPointPath.GetNextPoint(kPoint, bReverse);
        }

        DoPlayAniState();
        bool bOldKinematic = GetRigidKinematic();
        // Kept kinematic while the transform is moved, and restored after the run even when a grab
        // cuts it short.
        SetRigidKinematic(true);

        yield return null;

        for (int i = 0; i < listPos.Count; i++)
        {
            while (MoveToward(listPos[i]) == false)
            {
                // A grab breaks both the move loop and the point loop and skips any remaining
                // stays; riders leaving do not stop a path run.
                if (GetGraded() == true)
                {
                    break;
                }
                yield return null;
            }
            if (GetGraded() == true)
            {
                break;
            }
            if (listStay[i] > 0f)
            {
                // WaitForSeconds uses scaled time, and a grab during a stay is only noticed after
                // the stay ends.
                yield return new WaitForSeconds(listStay[i]);
            }
        }

        SetRigidKinematic(bOldKinematic);
        EndPlayAniState();
        PlayState(PROPSTATE.STATE_IDLE);
    }

    // Moves one frame's step toward vTarget, facing the way it goes on the ground plane; true once there.
    bool MoveToward(Vector3 vTarget)
    {
        // For example, speed 0.5, scale 1 and a 0.02 s frame give a step of 0.01 units.
        float fStep = MoveSpeed * GlobalConstant.g_fPlaceScale * Time.deltaTime;
        Vector3 vDir = vTarget - transform.position;
        // Within one step it snaps onto the target instead of overshooting, and reports arrival.
        if (vDir.magnitude <= fStep)
        {
            transform.position = vTarget;
            return true;
        }
        vDir.Normalize();
        transform.position = transform.position + vDir * fStep;
        // Height is zeroed only after moving, so the facing turns on yaw alone; a purely vertical
        // move keeps the old rotation.
        vDir.y = 0;
        if (vDir != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(vDir);
        }
        return false;
    }
    #endregion PropState

    void Update()
    {
        // The animation stack advances before the editor-mode timeout is checked, once per frame.
        UpdateAnimationState();
        EditorModeProcess();
    }
}
