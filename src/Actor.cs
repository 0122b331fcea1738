using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleARCore;

public partial class Actor : Obstacle, IActorAvoider
{
    private static int ActorLayer = 0;

    Transform IActorAvoider.transform
    {
        get { return transform; }
    }

    void Awake()
    {
        ActorLayer = ActorController.m_actorLayer;

        ActorManager.AddActor(this);

        InitActor();
    }

    void Start()
    {
        StartActor();
    }
    void OnDestroy()
    {
        ActorManager.DelActor(this);
    }

    public void ClearProperty()
    {
        m_iEditorMode = 0;
    }

    void InitAnimationState()
    {
        if (aniProperty == null)
        {
            aniProperty = new ActorAniStateGlobalProperty(this, m_animation);
        }
        else
        {
            aniProperty._kAni = m_animation;
        }
        stackAniState.Clear();
    }

    public void StartBaseAniState()
    {
        stackAniState.Clear();
        DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_LOCOMOTION);

    }

    
    void UpdateAnimationState()
    {
        if (stackAniState.Count > 0)
        {
            ActorAniStateBase curAniState = stackAniState.Peek();
            bool bPlaying = curAniState.Process();
            if (bPlaying == false)
            {
                curAniState.End();
                eActorAnimationState next = curAniState.GetNextState();
                stackAniState.Pop();
                if (next != eActorAnimationState.ACTOR_ANISTATE_NOTHING)
                {
                    DoAnimationState(next);
                }
            }
        }
    }

    public bool ClearCurrentAniState(bool bCallEnd = true)
    {
        if (stackAniState.Count > 1)
        {
            ActorAniStateBase currentState = stackAniState.Peek();
            if( bCallEnd)
            {
                currentState.End();
            }
            stackAniState.Pop();

            return true;
        }
        return true;
    }

    public void DoPauseCurAniState(float fTime)
    {
        if( fTime <= 0)
        {
            return;
        }

        if(stackAniState.Count > 1)
        {
            ActorAniStateBase currentState = stackAniState.Peek();
            if(currentState.GetIsEnableDelay())
            {
                StartCoroutine(currentState.PauseCurClip(fTime));
            }
            
        }
    }

    public void DoAnimationLocomotion(bool bLocomotion)
    {
        if (m_animation != null)
        {
            aniProperty._bLocomotion = bLocomotion;
        }
        else
        {
#if UNITY_EDITOR
            Debug.Log("m_animation is NULL -(" + gameObject.name + ") DoAnimationLocomotion:" + bLocomotion);
#endif
        }
    }

    public void DoAnimationLocomotionSpeed(float fSpeed)
    {
        if (m_animation != null)
        {
            aniProperty._fMoveSpeed = fSpeed;
        }
        else
        {
#if UNITY_EDITOR
            Debug.Log("m_animation is NULL -(" + gameObject.name + ") DoAnimationLocomotionSpeed:" + fSpeed);
#endif
        }

    }

    public void DoAnimationState(eActorAnimationState eState)
    {
        if (m_animation == null)
        {
#if UNITY_EDITOR
            Debug.Log("m_animation is NULL -(" + gameObject.name + ") DoAnimationState" + eState);
#endif
            return;
        }

        ActorAniStateBase newState = null;
        switch (eState)
        {
            case eActorAnimationState.ACTOR_ANISTATE_IDLE:
                newState = new ActorAniState_Idle(aniProperty);
                break;
            case eActorAnimationState.ACTOR_ANISTATE_LOCOMOTION:
                newState = new ActorAniState_Locomotion(aniProperty);
                break;
            case eActorAnimationState.ACTOR_ANISTATE_CEREMONY:
                newState = new ActorAniState_Ceremony(aniProperty);
                break;
            case eActorAnimationState.ACTOR_ANISTATE_DRAG:
                newState = new ActorAniState_Drag(aniProperty);
                break;
            case eActorAnimationState.ACTOR_ANISTATE_SPAWN:
                newState = new ActorAniState_Spawn(aniProperty);
                break;
            case eActorAnimationState.ACTOR_ANISTATE_LIE:
                newState = new ActorAniState_Lie(aniProperty);
                break;
            case eActorAnimationState.ACTOR_ANISTATE_SIT:
                newState = new ActorAniState_Sit(aniProperty);
                break;
            case eActorAnimationState.ACTOR_ANISTATE_JUSTSIT:
                newState = new ActorAniState_JustSit(aniProperty);
                break;
            case eActorAnimationState.ACTOR_ANISTATE_FLOATING:
                newState = new ActorAniState_Floating(aniProperty);
                break;
            case eActorAnimationState.ACTOR_ANISTATE_DANCE:
                newState = new ActorAniState_Dance(aniProperty);
                break;
            case eActorAnimationState.ACTOR_ANISTATE_ANGRY:
                newState = new ActorAniState_Angry(aniProperty);
                break;
            case eActorAnimationState.ACTOR_ANISTATE_HAPPY:
                newState = new ActorAniState_Happy(aniProperty);
                break;
            case eActorAnimationState.ACTOR_ANISTATE_LOVE:
                newState = new ActorAniState_Love(aniProperty);
                break;
        }
        if (newState != null)
        {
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
                    ActorAniStateBase prevAniState = stackAniState.Peek();
                    if (prevAniState != null)
                    {
                        prevAniState.SetDontPrevDir(true);

                        prevAniState.End();
                    }
                }
            }
            newState.Start();
            stackAniState.Push(newState);
        }
        else
        {
#if UNITY_EDITOR
            Debug.Log("new State is NULL:" + eState);
#endif
        }
    }

    public void DoCeremonyAnimationState(bool bIsWin)
    {
        aniProperty._bCeremonyResult = bIsWin;
        DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_CEREMONY);
    }

    public void CurAniStateJustReplay()
    {
        if (stackAniState.Count > 0)
        {
            ActorAniStateBase curAniState = stackAniState.Peek();
            if (curAniState != null)
            {
                curAniState.DoAnimationLegacy_Reset();
            }
        }
    }

    public ActorAniStateBase GetCurAniState()
    {
        if(stackAniState.Count > 0)
        {
            return stackAniState.Peek();
        }
        return null;
    }

    public ActorAniStateGlobalProperty GetAniProperty()
    {
        return aniProperty;
    }


    #region Move
    public void DoMove(Vector3 vDir, bool bRotUpdate = true)
    {
        if (GetEnableMove() == false)
            return;

        if (m_vMoveDir == vDir)
            return;

        if(GetInWater() == true)
        {
            SetMoveSpeed(0.3f, 0.4f);
        }
        else
        {
            SetMoveSpeed(1f, 0.4f);
        }

        m_vMoveDir = vDir;

        m_vMoveVelocity = m_vMoveDir * m_fMoveSpeed;

        if (bRotUpdate == true)
        {
            vDir.y = 0;
            SetModelRotate(vDir, false);
        }

        GetAniProperty()._bLocomotion = true;
    }

    public void DoMoveStop()
    {
        if (m_vMoveDir == Vector3.zero)
            return;

        m_vMoveDir = Vector3.zero;
        m_vMoveVelocity = Vector3.zero;

        GetAniProperty()._bLocomotion = false;
    }

    public void DoForce(Vector3 vForce)
    {
        if (m_rigidBody != null)
        {
            m_rigidBody.AddForce(vForce);
            m_kActorPropCheckTimer.Reset();
        }
        PlayState(UNITSTATE.STATE_PLAYSLIDE);
    }

    public void Show(bool bShow)
    {
        if (m_matController != null)
        {
            m_matController.Show(bShow);
        }
        ShowShadow(bShow);
    }

    public void DoFX(string strFileName, Vector3 vPos, float fScale = 1.0f, bool bAddList = false)
    {
        GameObject fxObject = ResourceManager.Load<GameObject>("FX", strFileName);
        if( fxObject != null)
        {
            GameObject resultFX = MonoBehaviour.Instantiate(fxObject);
            if( resultFX != null)
            {
                resultFX.transform.position = vPos;
                resultFX.transform.rotation = transform.rotation;

                GameUtil.ParticleScale(resultFX.transform, fScale, true);

                if (bAddList == true)
                {
                    m_listFX.Add(resultFX);
                }
            }
            
        }
    }

    public void DoFX(string strFileName, bool bAttach = true, float fScale = 1.0f, bool bAddList = false)
    {
        GameObject fxObject = ResourceManager.Load<GameObject>("FX", strFileName);
        if (fxObject != null)
        {
            GameObject resultFX = MonoBehaviour.Instantiate(fxObject);
            if (resultFX != null)
            {
                if (bAttach == true)
                {
                    resultFX.transform.parent = transform;
                    resultFX.transform.localPosition = Vector3.zero;
                    resultFX.transform.localRotation = Quaternion.identity;

                }
                else
                {
                    resultFX.transform.position = transform.position;
                    resultFX.transform.rotation = transform.rotation;

                }
                GameUtil.ParticleScale(resultFX.transform, fScale, true);
                if (bAddList == true)
                {
                    m_listFX.Add(resultFX);
                }
            }
        }
    }

    public void ClearAllFX()
    {
        for (int i = 0; i < m_listFX.Count; i++)
        {
            if (m_listFX[i] != null && m_listFX[i].activeSelf == true)
            {
                MonoBehaviour.Destroy(m_listFX[i]);
            }
        }
        m_listFX.Clear();
    }

    public void PlaySound(int iIndex = 0, bool bLoop = false)
    {
        if (m_soundObject != null)
        {
            m_soundObject.Play(iIndex, bLoop);
        }
    }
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

    public void Play3DVoice(string strWavName, bool bPlayReturn = false, bool bLoop = false, bool bPlayQueing = false)
    {

        
        AudioClip audioClip = null;

        if (BundleManager.ms_bUseBundle == true)
        {
            audioClip = BundleManager.instance.LoadAssetType<AudioClip>(SoundManager.ms_strBundleVoiceStart + ActorIndex.ToString(), strWavName);
        }
        else
        {
            audioClip = ResourceManager.Load<AudioClip>(SoundManager.ms_strVoiceDir + "/" + ActorIndex.ToString(), strWavName);
        }
        
        if (audioClip == null)
            return;

        if (m_soundObject != null)
        {
            m_soundObject.Play3DVoice(audioClip, bLoop, bPlayReturn, bPlayQueing);
        }
    }
    public void Play2DVoice(string strWavName, bool bLoop = false)
    {
        AudioClip audioClip = ResourceManager.Load<AudioClip>(SoundManager.ms_strVoiceDir + "/" + ActorIndex.ToString(), strWavName);
        if (audioClip == null)
            return;

        if (m_soundObject != null)
        {
            m_soundObject.Play(audioClip, bLoop);
        }
    }

    public void Play3DVoice_Touch()
    {
        if( GetInWater() == true)
        {
            if(ActorIndex != (int)ACTORINDEX.A_CROW)
            {
                Play3DVoice_Random("28_PoolWater", 4);
            }
            else
            {
                Play3DVoice("20_Haha_2");
            }
           
        }
        else
        {
            switch (m_iTouchVoice)
            {
                case 0:
                    if (ActorIndex != (int)ACTORINDEX.A_CROW)
                    {
                        Play3DVoice("13_Hi");
                    }
                    else
                    {
                        Play3DVoice("20_Haha_2");
                    }

                    m_iTouchVoice++;
                    break;
                case 1:
                    if (ActorIndex != (int)ACTORINDEX.A_CROW)
                    {
                        Play3DVoice("02_MyName");
                    }
                    else
                    {
                        Play3DVoice("20_Haha_2");
                    }
                    m_iTouchVoice++;
                    break;
                case 2:
                    if (ActorIndex != (int)ACTORINDEX.A_CROW)
                    {
                        Play3DVoice("00_WithPlay");
                    }
                    else
                    {
                        Play3DVoice("20_Haha_2");
                    }
                    m_iTouchVoice++;
                    break;
                case 3:
                    if (ActorIndex != (int)ACTORINDEX.A_CROW)
                    {
                        Play3DVoice("17_WeToget_1");
                    }
                    else
                    {
                        Play3DVoice("20_Haha_2");
                    }
                    m_iTouchVoice++;
                    break;
                case 4:
                    if (Singleton<RecvGlobalData>.Instance.m_iNowStage == 1)
                    {
                        if (ActorIndex != (int)ACTORINDEX.A_CROW)
                        {
                            Play3DVoice("17_WeToget_5");
                        }
                        else
                        {
                            Play3DVoice("20_Haha_2");
                        }
                    }
                    else
                    {
                        if (ActorIndex != (int)ACTORINDEX.A_CROW)
                        {
                            Play3DVoice_Random("27_Touch", 4);
                        }
                        else
                        {
                            Play3DVoice("20_Haha_2");
                        }
                    }
                    m_iTouchVoice++;
                    break;
                case 5:
                    if (ActorIndex != (int)ACTORINDEX.A_CROW)
                    {
                        Play3DVoice_Random("27_Touch", 4);
                    }
                    else
                    {
                        Play3DVoice("20_Haha_2");
                    }
                    break;
                default:
                    break;
            }
        }
        
    }

    public void Play3DVoice_Random(string strName, int iCount, bool bPlayReturn = false, int iStartIndex = 1, bool bPlayQueing = false)
    {
        if (iStartIndex == 0)
            iStartIndex = 1;

        int iIndex = Random.Range(iStartIndex, iCount + 1);

        string strPlayText = strName + "_" + iIndex.ToString();

        Play3DVoice(strPlayText, bPlayReturn, false, bPlayQueing);
    }

    public void SetPosition(Vector3 vPos)
    {
        transform.position = vPos;
    }

    public void SetVel(Vector3 vVel)
    {
        m_vVelocity = vVel;
    }
    public void SetJumpVel(Vector3 vVel, float fGravityFactor = 1.0f)
    {
        m_vJumpVelocity = vVel;
        m_fGravityFactor = fGravityFactor;
    }

    public void SetAccel(Vector3 vAccel)
    {
        m_vAccel = vAccel;
    }

    public void SetForce(Vector3 vDir, float fValue, float fDrag)
    {
        m_vForceDir = vDir;
        m_fForce = fValue;
        m_fForceDrag = fDrag;
    }

    public void SetMoveSpeed(float fValue, float fAniValue = 0f)
    {
        m_fMoveSpeed = fValue;
        if (fAniValue > 0f)
        {
			GetAniProperty()._fAniMoveSpeed = fAniValue;
        }
        else
        { 
            GetAniProperty()._fAniMoveSpeed = fValue;
        }
    }
    public float GetMoveSpeed()
    {
        return m_fMoveSpeed;
    }
    public void SetModelRotate(Vector3 vRot, bool bImm = false)
    {
        m_fRotateDeltaTime = 0.0f;
        m_vModelRot = vRot;
        m_vModelRot.Normalize();

        if (bImm == true || m_fRotateSpeed == 0.0f)
        {
            transform.rotation = Quaternion.LookRotation(m_vModelRot);
            m_fRotateDeltaTime = 1.0f;
        }
    }
    public void SetRotateSpeed(float fValue)
    {
        m_fRotateSpeed = fValue;
    }
    public Vector3 GetModelRot()
    {
        return m_vModelRot;
    }

    public bool GetIsGround()
    {
        if (m_bOnModel == true && m_charControler != null && m_charControler.enabled == true)
        {
            return m_charControler.isGrounded;
        }
       
        if(m_fCurGroundHeight < transform.position.y)
        {
            return false;
        }
        return true;
    }

    public bool GetEnableMove()
    {
        if (m_fForce > 0.0f)
            return false;
       
        if (m_vJumpVelocity != Vector3.zero)
            return false;

        if (IsDead() == true)
            return false;

        if (GetAniProperty() == null)
            return false;

        if (m_animation == null)
            return false;

        return true;
    }


    public void SetFollowPosition(Vector3 vPos)
    {
        m_vFollowPos = vPos;
    }
    public void SetFollowTarget(Transform kTarget)
    {
        m_kFollowTarget = kTarget;
    }

    public void SetCurPos(Vector3 vPos)
    {
        transform.position = vPos;
        m_fCurGroundHeight = vPos.y;
    }

    public void SetCurGroundHeight(float fHeight)
    {
        m_fCurGroundHeight = fHeight;
    }

    public float GetRadius()
    {
        return m_fRadius;
    }

    public float GetHeight()
    {
        return m_fHeight;
    }

    public float GetLength()
    {
        return m_fLength;
    }

    public void SetOnModel(bool bValue)
    {
        m_bOnModel = bValue;
    }

    public bool GetOnModel()
    {
        return m_bOnModel;
    }

    public bool GetIsParabola()
    {
        return m_bStartParabola;
    }

    public Vector3 Center
    {
        get { return m_vCenter; }
    }

    public void SetRigidGravity(bool bValue)
    {
        if (m_rigidBody != null)
        {
            m_rigidBody.useGravity = bValue;
        }
    }

    public void SetRigidKinematic(bool bValue)
    {
        if (m_rigidBody != null)
        {
            m_rigidBody.isKinematic = bValue;
        }
    }

    public int GetEditorMode()
    {
        return m_iEditorMode;
    }
    public void SetEditorMode(int iValue)
    {
        m_iEditorMode = iValue;
        if( iValue == 1)    // Shake
        {
            m_kEditorModeTimer.Reset();
        }
    }

    public bool GetGraded()
    {
        return m_bGrabed;
    }
    public void SetGrabed(bool bValue)
    {
        m_bGrabed = bValue;
    }

    public bool GetGradedOnProp()
    {
        return m_bGrabedOnProp;
    }
    public void SetGrabedOnProp(bool bValue)
    {
        m_bGrabedOnProp = bValue;
    }

    public bool GetPropOn()
    {
        return (m_actorProp != null);
    }
    public ActorProp GetActorProp()
    {
        return m_actorProp;
    }

    public void SetActorProp(ActorProp kProp)
    {
        m_actorProp = kProp;
    }

    public void SetOriginParentRefresh()
    {
        m_originParent = transform.parent;
    }

    public void SetActorRoot(ActorRoot kRoot)
    {
        m_actorRoot = kRoot;
    }
    public ActorRoot GetActorRoot()
    {
        return m_actorRoot;
    }

    public float GetAlpha()
    {
        return (m_matController.GetAlpha());
    }
    
    public void SetAlpha(float fAlpha)
    {
        if( fAlpha < 1.0f)
        {
            ShowShadow(false);
        }
        else
        {
            ShowShadow(true);
        }
        m_matController.SetAlpha(fAlpha);
    }

    public void EnableBlobShadow(bool bEnable)
    {
        m_bEnableBlowShadow = bEnable;
    }

    public bool GetInWater()
    {
        if ( 
                m_bInWater &&
                m_actorProp == null && 
                m_bGrabedOnProp == false &&
                GetPathCount() == 0 
           )
        {
        
            return true;
        }
        return false;
    }

    public bool GetVoiceCall()
    {
        return m_bVoiceCall;
    }
    public void SetVoiceCall(bool bValue)
    {
        m_bVoiceCall = bValue;
    }

    public void SetFluidReset()
    {
        if( m_buoyancyForce != null)
        {
            m_buoyancyForce.FluidVolume = null;
        }
        
    }

    public bool GetFinalForce()
    {
        return m_bFinalForce;
    }
    public void SetFinalForce(bool bValue)
    {
        m_bFinalForce = bValue;
    }

    public bool GetForceExist()
    {
        return (m_rigidBody.velocity.sqrMagnitude > 0.01f);
    }

    public SoundObject GetSoundObject()
    {
        return m_soundObject;
    }

    #endregion Move

    #region Function
    void InitActor()
    {
        m_originParent = transform.parent;
        m_animation = gameObject.GetComponentInChildren<Animation>();
        m_charControler = gameObject.GetComponent<CharacterController>();
        m_boxCollider = gameObject.GetComponentInChildren<BoxCollider>();
        m_rigidBody = gameObject.GetComponentInChildren<Rigidbody>();
        m_matController = gameObject.GetComponentInChildren<SimpleMaterialControl>();
        m_soundObject = gameObject.GetComponent<SoundObject>();
        m_buoyancyForce = gameObject.GetComponent<BuoyancyToolkit.BuoyancyForce>();

        if (m_matController != null)
        {
            m_matController.Init();
        }
        if( m_buoyancyForce != null)
        {
            if(m_buoyancyForce.BuoyancyCollider == null)
            {
                m_buoyancyForce.BuoyancyCollider = m_boxCollider;
            }
            m_bInWater = true;
        }
        m_modelObject = transform.Find("Model");
        

        
        InitAnimationState();

        SetMoveSpeed(1.0f, 0.4f);
        SetRotateSpeed(4f);

        m_kStateTimer = new TimeHelper(true, true);
        m_kStateLogicTimer = new TimeHelper(true, true);
        m_kAvoidTimer = new TimeHelper(true, true);
        m_kEditorModeTimer = new TimeHelper(true, true);
        m_kActorPropCheckTimer = new TimeHelper(true, true);
        m_kWaterCheckTimer = new TimeHelper(true, true);

        m_fActorPropCheckDist = 0.500f;

        if (transform.parent != null)
        {
            m_actorRoot = transform.parent.GetComponent<ActorRoot>();
        }

        m_listFX = new List<GameObject>();
    }

    void StartActor()
    {
        m_vSpawnPos = transform.localPosition;

        StartBaseAniState();
        InitRadius();


        PlayState(UNITSTATE.STATE_IDLE);

        if (BradevioGameManager.g_eMode == GameMode.GameMode_ARWorld_2)
        {
            GameObject objPrefab = ResourceManager.Load<GameObject>("Prefabs/UI/ActorIcon");
            if (objPrefab != null)
            {
                m_actorUI = MonoBehaviour.Instantiate<GameObject>(objPrefab, transform);
                m_actorUI.transform.localPosition = new Vector3(0f, m_fHeight * 0.5f + 0.1f, 0f);
                float fUIScale = 0.005f;
                m_actorUI.transform.localScale = new Vector3(fUIScale, fUIScale, fUIScale);
                m_actorUI.transform.localRotation = Quaternion.AngleAxis(90.0f, Vector3.left);
                m_actorUI.gameObject.SetActive(false);
                m_actorUI.layer = this.gameObject.layer;
            }
        }

        if (m_vModelRot == Vector3.zero)
        {
            m_vModelRot = transform.forward;
        }
        if (BradevioGameManager.g_eMode == GameMode.GameMode_Setup)
        {
            m_bOnModel = true;
        }

        if (BradevioGameManager.g_eMode == GameMode.GameMode_ARWorld_2)
        {
            if (m_charControler != null)
            {
                m_charControler.enabled = false;
                GameObject.Destroy(m_charControler);
                m_charControler = null;
            }
            if(m_rigidBody != null)
            {
                m_rigidBody.isKinematic = false;
            }
            
        }
        else if (BradevioGameManager.g_eMode == GameMode.GameMode_ARWorld_1)
        {
            if (m_charControler != null)
            {
                m_charControler.enabled = false;
                GameObject.Destroy(m_charControler);
                m_charControler = null;
            }
            if (m_rigidBody != null)
            {
                GameObject.Destroy(m_rigidBody);
                m_rigidBody = null;
            }

        }
        else
        {
            if (m_rigidBody != null)
            {
                m_rigidBody.isKinematic = true;
                m_rigidBody.useGravity = false;
            }
        }
    }

    void InitRadius()
    {
        if (m_boxCollider != null)
        {
            m_fWidth = m_boxCollider.size.z;
            m_fLength = m_boxCollider.size.y;
            m_fHeight = m_boxCollider.size.x;
            m_fRadius = m_fHeight / 2;

            float fScale = m_modelObject.localScale.x;
            m_vCenter = m_boxCollider.center * fScale;

            if (BradevioGameManager.g_eMode != GameMode.GameMode_ARWorld_2)
            {
                m_boxCollider.enabled = false;
            }
            
        }
    }

    public bool IsDead()
    {
        return m_bDead;
    }


    public void FindPath(WayPoint kStartPoint)
    {
        m_listWayPoint.Clear();
        m_vPathDir = Vector3.zero;
        m_iCurPathIndex = 0;

        DoMoveStop();
        SetRigidGravity(true);
        SetRigidKinematic(false);

        bool bReverse = kStartPoint.reverse;
        

        WayPointPath kPath = kStartPoint.GetPathParent();
        if (kPath != null)
        {
            WayPoint kPoint = kPath.FindNeareastPoint(transform.position);
            if (kPoint != null)
            {
                m_listWayPoint.Add(kPoint);
                while (true)
                {
                    kPoint = kPath.GetNextPoint(kPoint, bReverse);
                    if (kPoint != null)
                    {
                        m_listWayPoint.Add(kPoint);
                    }
                    else
                    {
                        break;
                    }
                }
                
            }
            
        }
    }

    bool PathFindMoveProcess()
    {
        if (m_listWayPoint.Count == 0)
            return false;

        Vector3 vDir = m_listWayPoint[m_iCurPathIndex].transform.position - transform.position;
        vDir.Normalize();
        if (Vector3.Dot(m_vPathDir, vDir) < 0)
        {
            m_iCurPathIndex++;
            if (m_iCurPathIndex < m_listWayPoint.Count)
            {
                m_vPathDir = m_listWayPoint[m_iCurPathIndex].transform.position - transform.position;
                m_vPathDir.Normalize();

                DoMove(m_vPathDir);
            }
            else
            {
                m_listWayPoint.Clear();
                m_vPathDir = Vector3.zero;
                m_iCurPathIndex = 0;
                DoMoveStop();
                SetRigidGravity(true);
                SetRigidKinematic(false);
                return false;
            }

            
        }
        return true;
    }

    public int GetPathCount()
    {
        return m_listWayPoint.Count;
    }
    public void ClearPath()
    {
        if (m_listWayPoint.Count > 0)
        {
            DoMoveStop();
            m_listWayPoint.Clear();
            SetRigidGravity(true);
            SetRigidKinematic(false);
            ShowShadow(true);
        }
    }

    #endregion Function

    #region Move/Rotation
    void FindGroundHeight()
    {
        TrackableHit kHit;
        TrackableHitFlags kFilter = TrackableHitFlags.PlaneWithinPolygon;
        Vector3 vScreenPos = Camera.main.WorldToScreenPoint(transform.position);
        if (Frame.Raycast(vScreenPos.x, vScreenPos.y, kFilter, out kHit))
        {
            m_fCurGroundHeight = kHit.Pose.position.y;
        }
    }

    void ActorBaseTransformProcess_ARWorld2()
    {
        m_vMoveVelocity = m_vMoveDir * m_fMoveSpeed;
        float fScale = GlobalConstant.g_fPlaceScale;

        if (m_vMoveVelocity != Vector3.zero)
        {
            if (GetPathCount() == 0)
            {
                Vector3 vNewPos = transform.position + m_vMoveVelocity * fScale * Time.fixedDeltaTime;
                m_rigidBody.MovePosition(vNewPos);
            }
            else
            {
                Vector3 vNewPos = transform.position + m_vMoveVelocity * fScale * Time.fixedDeltaTime;
                transform.position = vNewPos;
            }
            
        }
    }

    void ActorBaseTransformProcess_ARWorld1()
    {
        if (m_bStartParabola == true)
        {
            return;
        }

        float fDeltaTime = Time.deltaTime;

        m_vFinalMoveDir = m_vMoveVelocity * fDeltaTime;

        if (m_vFinalMoveDir != Vector3.zero)
        {
            transform.position = transform.position + m_vFinalMoveDir;
        }
    }

    void ActorBaseTransformProcess(bool bCheckGround = true)
    {
        if(m_bStartParabola == true)
        {
            return;
        }
        float fDeltaTime = Time.smoothDeltaTime;
        Vector3 vAccel = m_vAccel;

        if (bCheckGround == true)
        {
            if (GetIsGround() == false)
            {
                if(UseGravity == true)
                {
                    vAccel += CommonActorValue.g_vGravity * m_fGravityFactor;
                }
            }
            else
            {
                m_vVelocity.y = 0;

                SetJumpVel(Vector3.zero);
            }
        }
        if (m_fMoveAccel != 0)
        {
            m_fMoveSpeed = m_fMoveSpeed + m_fMoveAccel * fDeltaTime;
            if (m_fMoveAccel > 0)
            {
                if (m_fMoveSpeed >= m_fMoveTargetSpeed)
                {
                    m_fMoveSpeed = m_fMoveTargetSpeed;
                    m_fMoveAccel = 0;
                }
            }
            else if (m_fMoveAccel < 0)
            {
                if (m_fMoveSpeed <= m_fMoveTargetSpeed)
                {
                    m_fMoveSpeed = m_fMoveTargetSpeed;
                    m_fMoveAccel = 0;
                }
            }
        }
        m_vMoveVelocity = m_vMoveDir;

        if (m_vMoveDir != Vector3.zero)
        {
            float fAvoidPower = ActorManager.CalculateObstacleAvoidance(ref m_vMoveVelocity, this);

            m_vMoveVelocity.y = 0;
            m_vMoveVelocity.Normalize();
            if (fAvoidPower != 0)
            {
                SetModelRotate(m_vMoveVelocity);
            }
        }

        m_vMoveVelocity *= m_fMoveSpeed;

        Vector3 vGoalVel = m_vVelocity + m_vMoveVelocity + m_vJumpVelocity;

        m_vFinalMoveDir = vGoalVel * fDeltaTime + 0.5f * vAccel * fDeltaTime * fDeltaTime;
        m_vVelocity += vAccel * fDeltaTime;

        if (m_vForceDir != Vector3.zero && m_fForce > 0.0f)
        {
            m_vFinalMoveDir += m_vForceDir * (m_fForce * fDeltaTime - (0.5f * m_fForceDrag * fDeltaTime * fDeltaTime));
            m_fForce -= m_fForceDrag * fDeltaTime;
            if (m_fForce < 0.0f)
                m_fForce = 0.0f;
        }

        if (m_vFinalMoveDir != Vector3.zero)
        {
            if (m_charControler != null && m_bOnModel == true)
            {
                m_charControler.Move(m_vFinalMoveDir);
            }
            else
            {
                transform.position = transform.position + m_vFinalMoveDir;
            }
        }
    }

    public void RotateUpdate()
    {
        if (m_fRotateDeltaTime == 1.0f)
            return;

        if (m_vModelRot == Vector3.zero)
            return;

        float fDeltaTime = Time.deltaTime;
        Quaternion newRot = Quaternion.LookRotation(m_vModelRot);

        if (m_fRotateSpeed > 0f)
        {
            m_fRotateDeltaTime += m_fRotateSpeed * fDeltaTime;
            if (m_fRotateDeltaTime > 1.0f)
                m_fRotateDeltaTime = 1.0f;

            transform.rotation = Quaternion.Slerp(transform.rotation, newRot, m_fRotateDeltaTime / 1.0f);
        }

    }

    void MainCameraChase(bool bRandom = false)
    {
        if (m_vOldFollowPos == Camera.main.transform.position)
            return;

        Vector3 vSub = Camera.main.transform.position - m_vOldFollowPos;
        vSub.y = 0;
        if (vSub.magnitude < 0.4f)
            return;

        Vector3 vDir = Camera.main.transform.position - transform.position;
        vDir.y = 0;
        if (vDir != Vector3.zero)
        {
            Vector3 vPos = Camera.main.transform.position;
            if (bRandom == true)
            {
                float fRandomAngle = Random.Range(0, 180) * Mathf.PI / 180f;
                float fRandomCos = Mathf.Cos(fRandomAngle);
                float fRandomSin = Mathf.Sin(fRandomAngle);
                float fRealRange = 1f;

                vPos.x += -fRandomSin * fRealRange;
                vPos.z += fRandomCos * fRealRange;
            }
            else
            {
                vPos += -vDir.normalized;
            }


            vPos.y = transform.position.y;
            SetFollowPosition(vPos);

        }
        m_vOldFollowPos = Camera.main.transform.position;
    }

    void ControlTargetChase()
    {
        if (SingletonMono<ActorController>.Instance == null)
            return;

        Actor targetActor = SingletonMono<ActorController>.Instance.GetTarget();
        if (targetActor == null)
            return;


        if (m_vOldFollowPos == targetActor.transform.position)
            return;

        Vector3 vSub = targetActor.transform.position - m_vOldFollowPos;
        vSub.y = 0;
        if (vSub.magnitude < 0.4f)
            return;

        Vector3 vDir = targetActor.transform.position - transform.position;
        vDir.y = 0;
        if (vDir != Vector3.zero)
        {
            Vector3 vPos = targetActor.transform.position;
            vPos += -vDir.normalized;

            vPos.y = transform.position.y;
            SetFollowPosition(vPos);

        }
        m_vOldFollowPos = targetActor.transform.position;
    }

    #endregion Move/Rotation

    void ProcessParabola()
    {
        if (m_bStartParabola == false)
            return;

        float fNowTime = m_kParabolaTimer.GetElapsedTime();

        if( fNowTime >= m_fMaxParabolicTime)
        {
            fNowTime = m_fMaxParabolicTime;
        }

        float fPos = fNowTime / m_fMaxParabolicTime;

        Vector3 vTarget = Vector3.Lerp(m_vParabolaStartPos, m_vParabolaTargetPos, fPos);

        float fParabolaValue = m_fParabolicRate * (4 * fPos) * (1- fPos) * m_fParabolaDist / 3;

        vTarget.y += fParabolaValue;
        transform.position = vTarget;

        if (fNowTime >= m_fMaxParabolicTime)
        {
            m_bStartParabola = false;
        }
    }

    void EditorModeProcess()
    {
        if (m_iEditorMode > 0)
        {
            if (m_actorUI != null && m_actorUI.gameObject.activeSelf == false)
            {
                m_actorUI.gameObject.SetActive(true);
            }
            if (m_kEditorModeTimer.GetElapsedTime() > GlobalConstant.g_fEditorModeResetSec)
            {
                RotateEditorModeOff();
            }
        }
    }

    void RotateEditorModeOff()
    {
        if (m_iEditorMode == 1)
        {
            m_iEditorMode = 0;
            if (m_actorUI != null)
            {
                m_actorUI.gameObject.SetActive(false);
            }
        }
    }

    void ActorPropStartProcess()
    {
        if (m_actorProp != null)
        {
            m_kAttachDummy = null;
            m_vActorPropPos = Vector3.zero;
            ShowShadow(m_actorProp.OnActorShadow);
            m_vActorPropOnStartPos = transform.position;
            if (m_actorProp.PropType == ActorPropType.Prop_Attach)
            {
                PropDummyPos kDummy = m_actorProp.GetNearestDummyPos(transform.position);
                if (kDummy != null)
                {
                    transform.parent = kDummy.transform;
                    transform.localPosition = Vector3.zero;
                    transform.localScale =  Vector3.one;
                }
                
            }
            else if(m_actorProp.PropType == ActorPropType.Prop_Physics )
            {
                m_kAttachDummy = m_actorProp.GetNearestDummyPos(transform.position);
            }

            m_actorProp.AddActorCount(this);

            if (m_actorProp.GetFollowCamera() == true)
            {
                if (CameraManager.m_eCurCameType == CameraType.KeyboardMove)
                {
                    if (SingletonMono<CameraManager>.Instance != null &&
                        SingletonMono<CameraManager>.Instance.GetTargetObject() == null)
                    {
                        SingletonMono<CameraManager>.Instance.SetTarget(m_actorProp.transform);
                        SingletonMono<CameraManager>.Instance.ChangeWoker(CameraType.Follow3);
                    }
                }
                else if (CameraManager.m_eCurCameType == CameraType.Follow3)
                {
                    SingletonMono<CameraManager>.Instance.SetTarget(m_actorProp.transform);
                }
            }
        }
    }

    void ActorPropLateProcess()
    {
        if (GetGraded() == true)
            return;

        if (m_actorProp != null)
        {
            if (m_actorProp.PropType == ActorPropType.Prop_Attach)
            {
                m_vActorPropFoward = m_actorProp.transform.forward;
                Vector3 vActorPropAngleSub = Vector3.zero;
                if (m_vActorPropStartFoward != Vector3.zero)
                {
                    vActorPropAngleSub = m_vActorPropFoward - m_vActorPropStartFoward;
                }
                if (vActorPropAngleSub != Vector3.zero)
                {
                    Vector3 vActorRot = GetModelRot() + vActorPropAngleSub;
                    SetModelRotate(vActorRot, true);
                }
                else
                {
                    m_vActorPropPos = m_actorProp.transform.position;
                    Vector3 vActorPropPosSub = Vector3.zero;
                    if (m_vActorPropStartPos != Vector3.zero)
                    {
                        vActorPropPosSub = m_vActorPropPos - m_vActorPropStartPos;
                    }
                    if (vActorPropPosSub != Vector3.zero)
                    {
                        Vector3 vActorPos = transform.position;
                        vActorPos += vActorPropPosSub;
                        transform.position = vActorPos;
                        m_vActorPropOnStartPos = vActorPos;
                    }
                }
            }
            else if (m_actorProp.PropType == ActorPropType.Prop_Physics)
            {
                if (m_kAttachDummy != null && 
                    GetCurState() != UNITSTATE.STATE_SPAWN)
                {
                    transform.position = m_kAttachDummy.transform.position;
                    transform.rotation = m_kAttachDummy.transform.rotation;
                }
            }
            if (m_actorProp.OnActorXAngle != 0f)
            {
                SetModelRotate(m_actorProp.transform.forward, true);
                Quaternion newRot = Quaternion.LookRotation(m_vModelRot);
                Quaternion xAxisRot = Quaternion.Euler(m_actorProp.OnActorXAngle, 0, 0);
                transform.rotation = newRot * xAxisRot;
                SetRigidKinematic(true);
                RotateEditorModeOff();
            }
            if (m_actorProp.PropType == ActorPropType.Prop_Attach)
            {
                m_vActorPropStartPos = m_actorProp.transform.position;
                m_vActorPropStartFoward = m_actorProp.transform.forward;
            }
        }
    }

    public void PropCheckProcess( bool bTimeCheck = true)
    {
        if (bTimeCheck == true)
        {
            if (m_kActorPropCheckTimer == null || m_kActorPropCheckTimer.GetElapsedTime() < 0.2f)
                return;
        }

        
        if (m_eState == UNITSTATE.STATE_SPAWN)
            return;


        if (GetGraded() == true)
            return;
        if (GetPathCount() > 0)
        {
            OnActorPropOut();
            return;
        }


        m_kActorPropCheckTimer.Reset();
        ActorProp curProp = GetActorProp();
        if (curProp != null)
        {
            if (curProp.PropType != ActorPropType.Prop_Attach)
            {
                return;
            }
        }
       
        Vector3 start = transform.position + (Vector3.up * 0.3f * GlobalConstant.g_fPlaceScale);
        Ray ray = new Ray(start, -Vector3.up);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, m_fActorPropCheckDist * GlobalConstant.g_fPlaceScale, ActorController.m_propLayer))
        {
            ActorProp kProp = hit.transform.GetComponent<ActorProp>();
            if (kProp != null && m_actorProp == null)
            {
                bool bPropGrabed = false;
                if (kProp.GetGraded() == true)
                {
                    bPropGrabed = true;
                }

                if(m_actorProp != null && m_actorProp.GetGraded() == true )
                {
                    bPropGrabed = true;
                }

                if (m_actorProp != kProp && bPropGrabed == false)
                {
                    OnActorPropOut();
                    m_actorProp = kProp;
                    ActorPropStartProcess();
                }
            }
           
        }
        else
        {
            OnActorPropOut();
        }
    }

    public void OnActorPropOut()
    {
        if (m_actorProp != null)
        {
            m_actorProp.SubActorCount(this);
            if (m_actorProp.GetFollowCamera() == true && 
                m_actorProp.GetActorCount() == 0 && 
                CameraManager.m_eCurCameType == CameraType.Follow3 &&
                SingletonMono<CameraManager>.Instance != null &&
                SingletonMono<CameraManager>.Instance.GetTargetObject() == m_actorProp.transform)
            {
                ActorProp kPropFollowProp = ActorManager.GetActorPropCameraFollow();
                if (kPropFollowProp != null)
                {
                    SingletonMono<CameraManager>.Instance.SetTarget(kPropFollowProp.transform);
                }
                else
                {
                    SingletonMono<CameraManager>.Instance.SetTarget(null);
                    SingletonMono<CameraManager>.Instance.ChangeWoker(CameraType.KeyboardMove);
                }
            }
            m_actorProp = null;
            m_vActorPropPos = Vector3.zero;
            m_vActorPropStartPos = Vector3.zero;
            m_vActorPropStartFoward = Vector3.zero;
            m_vActorPropOnForward = Vector3.zero;
            m_vActorPropOnStartPos = Vector3.zero;

            Vector3 vNormal = transform.forward;
            vNormal.y = 0;
            vNormal.Normalize();
            SetModelRotate(vNormal, true);
            SetRigidKinematic(false);
            ShowShadow(true);
            if (transform.parent != m_originParent)
            {
                Vector3 vCurPos = transform.position;
                transform.parent = m_originParent;
                transform.position = vCurPos;
            }
            m_kAttachDummy = null;
        }
    }

    #region IActorAvoider
    public float avoidanceDistance
    {
        get { return m_AvoidanceDistance; }
        set { m_AvoidanceDistance = value; }
    }

    public float avoidanceAngle
    {
        get { return m_AvoidanceAngle; }
        set { m_AvoidanceAngle = value; }
    }

    public float avoidanceStrength
    {
        get { return m_AvoidanceStrength; }
        set { m_AvoidanceStrength = value; }
    }

    public float avoidancePower
    {
        get { return m_AvoidancePower; }
        set { m_AvoidancePower = value; }
    }

    public float persistance
    {
        get { return m_AvoidancePersistance; }
        set { m_AvoidancePersistance = value; }
    }

    public Obstacle ownObstacle
    {
        get { return this; }
    }

    #endregion

    #region ActorState
    public UNITSTATE GetCurState()
    {
        return m_eState;
    }

    public void PlayState(UNITSTATE eState)
    {
        if (enabled == false)
        {
            return;
        }
        if (gameObject.activeSelf == false)
            return;
        if (transform.parent != null && transform.parent.gameObject.activeSelf == false)
            return;

        m_kStateTimer.Reset();

        if (m_eState != UNITSTATE.STATE_NOTHING)
        {
            StopCoroutine(m_eState.ToString());
        }
      
        StartCoroutine(eState.ToString());
        m_eState = eState;
    }
    void IDLE_ARWORLD(float fDiceTime)
    {
    }
    void IDLE_ARWORLD2(float fDiceTime)
    {
       
        if (GetGraded() == true)
        {
            PlayState(UNITSTATE.STATE_DRAG);
            return;
        }

        if (GetVoiceCall() == true)
        {
            Vector3 vSub = Camera.main.transform.position - transform.position;
            vSub.y = 0;
            SetModelRotate(vSub);
            SetVoiceCall(false);
            PlayState(UNITSTATE.STATE_IDLE_JUST_PLAYING);
            return;
        }

        ActorProp kProp = GetActorProp();
        if (kProp != null)
        {
            PlayState(UNITSTATE.STATE_ONPROP);
            return;
        }

        if (GetPathCount() > 0)
        {
            PlayState(UNITSTATE.STATE_PATH_MOVE);
            return;
        }

        if (m_kStateTimer.GetElapsedTime() > fDiceTime && m_iEditorMode == 0 && m_actorProp == null
            && GetInWater() == true)
        {
            m_fWanderRange = 5f;
            PlayState(UNITSTATE.STATE_WANDER);
        }
    }
    void IDLE_SETUP()
    {
        if(SingletonMono<ActorController>.Instance != null && SingletonMono<ActorController>.Instance.GetTarget() != this)
        {
            return;
        }

        if (m_vFollowPos != Vector3.zero)
        {
            PlayState(UNITSTATE.STATE_TARGETPOS);
        }
        else if (m_kStateTimer.GetElapsedTime() > 3f)
        {
            PlayState(UNITSTATE.STATE_IDLE_PLAYING);
        }
    }

    IEnumerator STATE_IDLE()
    {
        DoMoveStop();

        float fDiceTime = 0.0f;
        if (GetInWater() == true)
        {
            fDiceTime = UnityEngine.Random.Range(4.5f, 20.5f);
        }
        else
        {
            fDiceTime = UnityEngine.Random.Range(2.5f, 4.5f);
        }

        yield return null;

        while (true)
        {
            if (BradevioGameManager.g_eMode == GameMode.GameMode_ARWorld_1)
            {
                IDLE_ARWORLD(fDiceTime);
            }
            else if (BradevioGameManager.g_eMode == GameMode.GameMode_ARWorld_2)
            {
                IDLE_ARWORLD2(fDiceTime);
            }
            else
            {
                IDLE_SETUP();
            }
            yield return null;
        }

    }

    IEnumerator STATE_IDLE_PLAYING()
    {
        Vector3 vSub = Camera.main.transform.position - transform.position;
        vSub.y = 0;
        SetModelRotate(vSub.normalized);

        DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_CEREMONY);

        yield return null;

        while (true)
        {
            if (m_kStateTimer.GetElapsedTime() > 3f
                || m_vFollowPos != Vector3.zero
                )
            {
                PlayState(UNITSTATE.STATE_IDLE);
            }

            yield return null;
        }
    }

    IEnumerator STATE_IDLE_JUST_PLAYING()
    {
        DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_CEREMONY);

        yield return null;

        while (true)
        {
            if (m_kStateTimer.GetElapsedTime() > 3f
                || m_vFollowPos != Vector3.zero
                || m_iEditorMode != 0
                )
            {
                ClearCurrentAniState();
                PlayState(UNITSTATE.STATE_IDLE);
            }

            yield return null;
        }
    }

    IEnumerator STATE_WANDER()
    {
        if (m_buoyancyForce != null)
        {
            m_rigidBody.velocity = Vector3.zero;
            m_rigidBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
            m_buoyancyForce.enabled = false;
            Vector3 vCurPos = transform.position;

            float fLevel = m_fWaterLevel;
            if( m_fWaterJamsuDist != 0)
            {
                fLevel = UnityEngine.Random.Range(m_fWaterLevel - m_fWaterJamsuDist, m_fWaterLevel);
            }

            vCurPos.y = fLevel * GlobalConstant.g_fPlaceScale;
            transform.position = vCurPos;

            Play3DVoice_Random("10_Swim", 2, false, 1, true);
            SingletonMonoDontDestroy<GlobalFXManager>.Instance.PlayFX_PosRot(1, transform.position, transform.rotation);
        }

        Vector3 destination = transform.position;
        float fWanderAngle = UnityEngine.Random.Range(0, 360) * Mathf.PI / 180f;
        float fWanderCos = Mathf.Cos(fWanderAngle);
        float fWanderSin = Mathf.Sin(fWanderAngle);
        float fRealRange = UnityEngine.Random.Range(m_fWanderRange * 0.1f, m_fWanderRange);

        destination.x += -fWanderSin * fRealRange;
        destination.z += fWanderCos * fRealRange;
        Vector3 vDist = destination - transform.position;
        vDist.y = 0;
        Vector3 vWantDir = vDist.normalized;
        float fStateTime = (vDist.magnitude / m_fMoveSpeed);

        DoMove(vWantDir);

        yield return null;

        while (true)
        {

            if (m_buoyancyForce != null && m_kStateLogicTimer.GetElapsedTime() > 0.5f)
            {
                SingletonMonoDontDestroy<GlobalFXManager>.Instance.PlayFX_PosRot(1, transform.position, transform.rotation);
                m_kStateLogicTimer.Reset();
            }

            if (m_kStateTimer.GetElapsedTime() > fStateTime || GetGraded() == true)
            {
                if (m_buoyancyForce != null)
                {
                    m_buoyancyForce.enabled = true;
                    m_rigidBody.constraints = RigidbodyConstraints.FreezeRotation;
                }
                PlayState(UNITSTATE.STATE_IDLE);
                
            }
            yield return null;
        }

    }

    

    IEnumerator STATE_TARGETPOS()
    {
        m_InTargetRange = false;

        Vector3 vDist = m_vFollowPos - transform.position;
        vDist.y = 0;
        Vector3 vWantDir = vDist.normalized;

        DoMove(vWantDir);
        m_kStateLogicTimer.Reset();
        yield return null;

        while (true)
        {
            if (m_vMoveDir == Vector3.zero )
            {
                PlayState(UNITSTATE.STATE_IDLE);
                break;
            }
            CalcInFollowPosRange();

            if (m_InTargetRange == true)
            {
                m_vFollowPos = Vector3.zero;
                PlayState(UNITSTATE.STATE_IDLE);
                break;
            }
            else
            {
                if(m_kStateLogicTimer.GetElapsedTime() > 0.1f)
                {
                    m_kStateLogicTimer.Reset();
                    vDist = m_vFollowPos - transform.position;
                    vDist.y = 0;
                    vWantDir = vDist.normalized;
                    DoMove(vWantDir, false);
                }
            }

            yield return null;
        }

    }

    IEnumerator STATE_MOVE_TARGETOBJECT()
    {
        m_InTargetRange = false;
        if (m_kFollowTarget == null)
        {
            PlayState(UNITSTATE.STATE_IDLE);
            yield break;
        }

        Vector3 vDist = m_kFollowTarget.transform.position - transform.position;
        vDist.y = 0;
        Vector3 vWantDir = vDist.normalized;

        DoMove(vWantDir);
        m_kStateLogicTimer.Reset();
        yield return null;

        while (true)
        {
            if (m_vMoveDir == Vector3.zero)
            {
                PlayState(UNITSTATE.STATE_IDLE);
                break;
            }
            CalcInFollowTargetRange();

            if (m_InTargetRange == true)
            {
                m_kFollowTarget = null;
                PlayState(UNITSTATE.STATE_IDLE);
                break;
            }
            else
            {
                if (m_kFollowTarget != null && m_kStateLogicTimer.GetElapsedTime() > 0.1f)
                {
                    m_kStateLogicTimer.Reset();
                    vDist = m_kFollowTarget.transform.position - transform.position;
                    vDist.y = 0;
                    vWantDir = vDist.normalized;
                    DoMove(vWantDir, false);
                }
            }

            yield return null;
        }
    }

    IEnumerator STATE_PATH_MOVE()
    {
         m_vPathDir = m_listWayPoint[m_iCurPathIndex].transform.position - transform.position;
         if(m_vPathDir.magnitude < 0.2f)
         {
             if(m_listWayPoint.Count == 1)
             {
                 m_listWayPoint.Clear();
                 PlayState(UNITSTATE.STATE_IDLE);
                 yield break;
             }
             m_iCurPathIndex ++;
             m_vPathDir = m_listWayPoint[m_iCurPathIndex].transform.position - transform.position;
         }
         m_vPathDir.Normalize();

         DoMove(m_vPathDir);
         SetRigidGravity(false);
         SetRigidKinematic(true);

         if (ARController_Toy_Base.ms_bVirtualAR == false &&
        CameraManager.m_eCurCameType == CameraType.KeyboardMove &&
        SingletonMono<CameraManager>.Instance != null &&
        SingletonMono<CameraManager>.Instance.GetTargetObject() == null)
         {
             SingletonMono<CameraManager>.Instance.SetTarget(transform);
             SingletonMono<CameraManager>.Instance.ChangeWoker(CameraType.Follow3);
         }
        yield return null;

        while (true)
        {
            if(PathFindMoveProcess() == false)
            {
                m_fWanderRange = 2f;

                if (ARController_Toy_Base.ms_bVirtualAR == false &&
                    CameraManager.m_eCurCameType == CameraType.Follow3 &&
                    SingletonMono<CameraManager>.Instance != null )
                {
                    SingletonMono<CameraManager>.Instance.ChangeWoker(CameraType.KeyboardMove);
                }
                PlayState(UNITSTATE.STATE_IDLE);
            }
            yield return null;
        }
    }

    IEnumerator STATE_DRAG()
    {
        Vector3 vOldPos = transform.position;
        m_boxCollider.enabled = false;

        ClearCurrentAniState();
        DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_DRAG);

        if (m_buoyancyForce != null)
        {
            m_rigidBody.velocity = Vector3.zero;
            m_rigidBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
            m_buoyancyForce.enabled = false;
        }

        yield return null;

        while (true)
        {
            if (GetGraded() == false)
            {
                ClearCurrentAniState();
                m_boxCollider.enabled = true;
                if (m_buoyancyForce != null)
                {
                    m_rigidBody.velocity = Vector3.zero;
                    m_rigidBody.constraints = RigidbodyConstraints.FreezeRotation;
                    m_buoyancyForce.enabled = true;
                }
                PlayState(UNITSTATE.STATE_IDLE);
            }
            if (GetInWater() == true)
            {
                yield return new WaitForSeconds(0.1f);

                Vector3 vSub = transform.position - vOldPos;
                vSub.y = 0;
                SetModelRotate(vSub);

                vOldPos = transform.position;
            }
            yield return null;
        }

    }

    IEnumerator STATE_ONPROP()
    {
        ActorProp kProp = GetActorProp();
        bool bIsNoraml = kProp.PropKind == ActorPropKind.Prop_Normal;
        if (bIsNoraml == false)
        {
            ClearCurrentAniState();
        }

        if (kProp.PropKind == ActorPropKind.Prop_Sit)
        {
            DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_SIT);
        }
        else if(kProp.PropKind == ActorPropKind.Prop_Lie)
        {
            DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_LIE);

        }
        else if (kProp.PropKind == ActorPropKind.Prop_Floaing)
        {
            DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_FLOATING);
        }
        else if (kProp.PropKind == ActorPropKind.Prop_Dance)
        {
            DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_DANCE);
        }
        else if (kProp.PropKind == ActorPropKind.Prop_Angry)
        {
            DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_ANGRY);
        }
        else if (kProp.PropKind == ActorPropKind.Prop_Love)
        {
            DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_LOVE);
        }
        else if (kProp.PropKind == ActorPropKind.Prop_Happy)
        {
            DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_HAPPY);
        }

        bool bPlayVoice = false;
        int iDice = 0;
        if (kProp.GetJongryu() == ActorPropJongryu.MerryGround)
        {
            iDice = UnityEngine.Random.Range(1, 3);
        }
        else if (kProp.GetJongryu() == ActorPropJongryu.DuckTube)
        {
            Play3DVoice("20_Haha_2");
        }
       
        

        yield return null;

        while (true)
        {
            kProp = GetActorProp();
            if (GetGraded() == true || kProp == null)
            {
                if (bIsNoraml == false)
                {
                    ClearCurrentAniState();
                }
                PlayState(UNITSTATE.STATE_IDLE);
            }
            else if (kProp.GetJongryu() == ActorPropJongryu.MerryGround && bPlayVoice == false)
            {
                if (m_kStateTimer.GetElapsedTime() > 1.0f)
                {
                    if (iDice == 1)
                    {
                        if (ActorIndex != (int)ACTORINDEX.A_CROW)
                        {
                            Play3DVoice_Random("15_Dizzy", 2, false, 1, true);
                        }
                        else
                        {
                            Play3DVoice("21_Angry_1");
                        }
                    }
                    else
                    {
                        bIsNoraml = false;
                        DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_HAPPY);
                        Play3DVoice_Random("20_Haha", 3, false, 1, true);
                    }
                    
                    bPlayVoice = true;
                }
            }
            yield return null;
        }
    }


    IEnumerator STATE_PLAYSLIDE()
    {
        ClearCurrentAniState();
        DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_JUSTSIT);
        yield return new WaitForSeconds(1f);
        ClearCurrentAniState();
        PlayState(UNITSTATE.STATE_IDLE);

    }

    IEnumerator STATE_SPAWN()
    {
        SetRigidGravity(false);
        SetRigidKinematic(true);

        Show(false);
        ShowShadow(false);
        Vector3 vStartPos = transform.position;
        Vector3 vSetPos = vStartPos;
        float fRealScale = GlobalConstant.g_fPlaceScale;
        float fStartDelay = 2f;
        float fDist = 3f * fRealScale;
        float fDuration = 0.5f;
        vSetPos.y += fDist;
        float fStartYPos = vSetPos.y;
        float fMoveSpeed = fDist / fDuration;
        TimeHelper spawnTimer = new TimeHelper(true, true);
        yield return null;

        while (true)
        {
            if ( GetActorRoot().toyRoot.IsFXPlay() == false)
            {
                break;
            }
            yield return null;
        }

        yield return new WaitForSeconds(fStartDelay + ActorIndex * 0.4f);
        Show(true);
        DoFX("Spawn4", vSetPos, GlobalConstant.g_fPlaceScale);
        spawnTimer.Reset();
        DoAnimationState(eActorAnimationState.ACTOR_ANISTATE_SPAWN);

        
        
        while (true)
        {
            float fElapsedTime = spawnTimer.GetElapsedTime();
            float fAlpha = fElapsedTime / fDuration;
            float fSetYPos = fStartYPos - fElapsedTime * fMoveSpeed;
            vSetPos.y = fSetYPos;
            if (fAlpha >= 1.0f)
            {
                ShowShadow(true);
                DoFX("Spawn5", true, GlobalConstant.g_fPlaceScale);
                yield return new WaitForSeconds(0.1f);
                SetRigidGravity(true);
                SetRigidKinematic(false);
                PlayState(UNITSTATE.STATE_IDLE);
            }
            yield return null;
        }
    }
    #endregion ActorState

    #region Unity Callback
    void FixedUpdate()
    {
        if (BradevioGameManager.g_eMode == GameMode.GameMode_ARWorld_2)
        {
            ActorBaseTransformProcess_ARWorld2();
            return;
        }
    }
    void Update()
    {

        UpdateAnimationState();
        if (BradevioGameManager.g_eMode != GameMode.GameMode_ARWorld_2 &&
            BradevioGameManager.g_eMode != GameMode.GameMode_ARWorld_1)
        {
            ActorBaseTransformProcess();
        }
        
        ProcessParabola();
        RotateUpdate();
        EditorModeProcess();
    }

    void LateUpdate()
    {
        ActorPropLateProcess();
        PropCheckProcess();
    }

    #endregion Unity Callback

    public void DoParabola(Vector3 vTarget, float fParabolaRate = 1.5f,  float fSpeed = 3f)
    {
        m_bStartParabola = true;
        m_vParabolaTargetPos = vTarget;
        m_vParabolaStartPos = transform.position;
        m_fParabolicRate = fParabolaRate;

        m_fParabolaSpeed = fSpeed;
       
        Vector3 vDist = vTarget - m_vParabolaStartPos;
        
        m_fParabolaDist = vDist.magnitude;
        m_fMaxParabolicTime = m_fParabolaDist / m_fParabolaSpeed;

        if (m_kParabolaTimer == null)
        {
            m_kParabolaTimer = new TimeHelper(true, true);
        }
        else
        {
            m_kParabolaTimer.Reset();
        }
    }

    #region Helper
    Actor GetCollisionActor(Actor kIgnorActor = null)
    {
        List<Actor> kActors = ActorManager.g_listActor;
        Actor kResult = null;
        for (int i = 0; i < kActors.Count; i++)
        {
            Actor kTarget = kActors[i];
            if (kTarget == this || kTarget == kIgnorActor)
                continue;

            if (GameUtil.IsInSquare(kTarget, transform.position + m_vMoveDir * GetRadius(), m_vMoveDir, 0f, 0.1f))
            {
                kResult = kTarget;
                break;
            }
        }
        return kResult;
    }

    Vector3 GetCollisionActorNormal(float fDist = 1f)
    {
        Vector3 start = transform.position;
        start.y += m_fHeight / 2f;
        RaycastHit hit;
        if (Physics.Raycast(start, m_vModelRot, out hit, fDist, ActorLayer))
        {
            return hit.normal;
        }
        return Vector3.zero;
    }

    void CalcInFollowPosRange()
    {
            float fDist = Vector3.Distance(transform.position, m_vFollowPos);
            m_InTargetRange = fDist < this.waypointDistance;
    }

    void CalcInFollowTargetRange()
    {
        if (m_kFollowTarget != null)
        {
            float fDist = Vector3.Distance(transform.position, m_kFollowTarget.transform.position);
            m_InTargetRange = fDist < this.waypointDistance;
        }
        else
        {
            m_InTargetRange = true;
        }
    }
    public void ShowShadow(bool bValue)
    {
        if (m_bEnableBlowShadow == false)
            return;
       
    }
    #endregion Helper

    public void ResetPos()
    {
        transform.localPosition = m_vSpawnPos;
    }

    public void ResetPosReset()
    {
        ClearPath();
        if (transform.parent != m_originParent )
        {
            transform.parent = m_originParent;
        }
        m_vSpawnPos = transform.localPosition;
    }
}
