/*
 * Defines the actor animation states. Most choose a motion in Start and return true from Process;
 * several also play a voice line through the parent Actor, and Angry does so in its constructor.
 * Idle, Locomotion and Drag request a clip on every Process call and rely on the base repeat check
 * to avoid restarts unless bImm is set. Sit and Lie run two steps: a one-shot clip, then an idle
 * loop once it stops playing. Only Ceremony and Spawn can return false from Process: Spawn through
 * the base check when its clip stops, Ceremony also when locomotion starts.
 */
using UnityEngine;

internal class ActorAniState_Idle : ActorAniStateBase
{
    public ActorAniState_Idle(ActorAniStateGlobalProperty kProperty)
        : base(eActorAnimationState.ACTOR_ANISTATE_IDLE, kProperty)
    {
    }

    // Public Function
    public override void Start()
    {
        // Immediate play cuts to idle on entry; later Process calls with the same motion and speed
        // hit the repeat check and leave it running.
        DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_IDLE, bImm:true);
    }

    public override bool Process()
    {
        DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_IDLE);

        return true;
    }
};

internal class ActorAniState_Ceremony : ActorAniStateBase
{
    public ActorAniState_Ceremony(ActorAniStateGlobalProperty kProperty)
        : base(eActorAnimationState.ACTOR_ANISTATE_IDLE, kProperty)
    {
    }

    // Public Function
    public override void Start()
    {
        // Gravity stays off on the actor's rigid body until End turns it back on, so Start and End
        // must run in pairs.
        _kProperty._kParentActor.SetRigidGravity(false);
        // Random.Range with ints excludes the upper bound, giving 0 or 1 with even odds.
        int iRand = UnityEngine.Random.Range(0, 2);

        if (0 == iRand) {
            DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_IDLE_1, bImm: true);
        }
        else {
            DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_IDLE_2, bImm: true);
        }
    }

    public override bool Process()
    {
        // Ends when the chosen idle clip stops playing or, checked second, when locomotion is
        // flagged.
        bool bResult = base.Process();

        if (false == bResult) {
            return false;
        }

        if (_kProperty._bLocomotion) {
            return false;
        }
        
        return true;
    }

    public override void End()
    {
        base.End();
        _kProperty._kParentActor.SetRigidGravity(true);
    }
};


internal class ActorAniState_Locomotion : ActorAniStateBase
{
    public ActorAniState_Locomotion(ActorAniStateGlobalProperty kProperty)
        : base(eActorAnimationState.ACTOR_ANISTATE_LOCOMOTION, kProperty)
    { }

    // Public Function
    public override void Start()
    {
        // Cross-fades into idle; Process then swaps between walk, swim, idle and floating as the
        // flags change.
        DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_IDLE, bImm:false);
    }

    public override bool Process()
    {
        if (_kProperty._bLocomotion)
        {
            float fSpeed = 1.0f;

            // Example: a move speed of 3 with _fAniMoveSpeed 1.5 gives walk playback 2; a
            // _fAniMoveSpeed of 0 or less keeps playback at 1. Each change in the result passes
            // the repeat check and cross-fades the walk clip again.
            if (_kProperty._fAniMoveSpeed > 0.0f)
                fSpeed = _kProperty._kParentActor.GetMoveSpeed() / _kProperty._fAniMoveSpeed;
            
            if (false == _kProperty._kParentActor.GetInWater()) {
                DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_WALK, fSpeed);
            }
            else {
                // Swim always plays at speed 1, whatever the move speed.
                DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_SWIM);
            }
        }
        else
        {
            if (false == _kProperty._kParentActor.GetInWater())
            {
                DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_IDLE);
            }
            else
            {
                DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_FLOATING);
            }
        }

        return true;
    }
};

internal class ActorAniState_Drag : ActorAniStateBase
{
    public ActorAniState_Drag(ActorAniStateGlobalProperty kProperty)
        : base(eActorAnimationState.ACTOR_ANISTATE_DRAG, kProperty)
    { }

    // Public Function
    public override void Start()
    {
        DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_DRAG, bImm:true);
    }

    public override bool Process()
    {
        // bImm bypasses the repeat check, so Play is issued and the play timer restarted on every
        // Process call.
        if (false == _kProperty._kParentActor.GetInWater())
        {
            DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_DRAG, bImm:true);
        }
        else
        {
            DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_SWIM, bImm:true);
        }

        return true;
    }
};

/// <summary>
/// Keeps the base Process, so it reports false once the drop clip stops playing.
/// </summary>
internal class ActorAniState_Spawn : ActorAniStateBase
{
    public ActorAniState_Spawn(ActorAniStateGlobalProperty kProperty)
        : base(eActorAnimationState.ACTOR_ANISTATE_SPAWN, kProperty)
    { }

    // Public Function
    public override void Start()
    {
        DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_SPAWN, bImm:true);
    }
};

internal class ActorAniState_Sit : ActorAniStateBase
{
    /// <summary>
    /// 0 while the sit clip plays, 1 after switching to sit_idle; nothing in this class sets it
    /// back to 0.
    /// </summary>
    private int _iStep;

    public ActorAniState_Sit(ActorAniStateGlobalProperty kProperty)
        : base(eActorAnimationState.ACTOR_ANISTATE_SIT, kProperty)
    {
    }

    // Public Function
    public override void Start()
    {
        // Cross-fades into the sit clip, then picks a voice line from the kind of prop the actor
        // sits on.
        DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_SIT, bImm:false);

        ActorProp kParentProp = _kProperty._kParentActor.GetActorProp();
        // With no prop only the animation starts; prop kinds not listed below play no voice.
        if(kParentProp != null)
        {
            if (kParentProp.GetJongryu() == ActorPropJongryu.Bench2 ||
                kParentProp.GetJongryu() == ActorPropJongryu.Bench2_Small)
            {
                // A_CROW gets its own line in every branch except BoatTube and Swing, where all
                // actors use the same random set.
                if ((int)ACTORINDEX.A_CROW != _kProperty._kParentActor.ActorIndex)
                {
                    _kProperty._kParentActor.Play3DVoice_Random("09_Sofa", 2, false, 1, true);
                }
                else
                {
                    _kProperty._kParentActor.Play3DVoice("18_WooWa_1");
                }
            }
            else if (kParentProp.GetJongryu() == ActorPropJongryu.Chair || kParentProp.GetJongryu() == ActorPropJongryu.Chair2)
            {
                if ((int)ACTORINDEX.A_CROW != _kProperty._kParentActor.ActorIndex)
                {
                    _kProperty._kParentActor.Play3DVoice("01_Thanks", false, false, true);
                }
                else
                {
                    _kProperty._kParentActor.Play3DVoice("20_Haha_3", false, false, true);
                }
            }
            else if (kParentProp.GetJongryu() == ActorPropJongryu.SeaSaw)
            {
                if ((int)ACTORINDEX.A_CROW != _kProperty._kParentActor.ActorIndex)
                {
                    _kProperty._kParentActor.Play3DVoice_Random("11_SeeSaw", 2, false, 1, true);
                }
                else
                {
                    _kProperty._kParentActor.Play3DVoice("20_Haha_3");
                }
            }
            else if (kParentProp.GetJongryu() == ActorPropJongryu.SpringBird || kParentProp.GetJongryu() == ActorPropJongryu.SpringWhale)
            {
                if ((int)ACTORINDEX.A_CROW != _kProperty._kParentActor.ActorIndex)
                {
                    _kProperty._kParentActor.Play3DVoice("29_SpringChair", false, false, true);
                }
                else
                {
                    _kProperty._kParentActor.Play3DVoice("20_Haha_1");
                }
            }
            else if (kParentProp.GetJongryu() == ActorPropJongryu.Tayo_Bung)
            {
                if ((int)ACTORINDEX.A_CROW != _kProperty._kParentActor.ActorIndex)
                {
                    // Even odds between the random set and the fixed line.
                    int iRand = UnityEngine.Random.Range(0, 2);

                    if (0 == iRand)
                    {
                        _kProperty._kParentActor.Play3DVoice_Random("26_Tayo", 3, false, 1, true);
                    }
                    else
                    {
                        _kProperty._kParentActor.Play3DVoice("26_Tayo_4", false, false, true);
                    }
                }
                else
                {
                    _kProperty._kParentActor.Play3DVoice("18_WooWa_3");
                }
            }
            else if (kParentProp.GetJongryu() == ActorPropJongryu.Gani_Bung || kParentProp.GetJongryu()  == ActorPropJongryu.Lani_Bung)
            {
                if ((int)ACTORINDEX.A_CROW != _kProperty._kParentActor.ActorIndex)
                {
                    _kProperty._kParentActor.Play3DVoice_Random("26_Tayo", 3, false, 2, true);
                }
                else
                {
                    _kProperty._kParentActor.Play3DVoice("18_WooWa_3");
                }
            }
            else if (kParentProp.GetJongryu() == ActorPropJongryu.Heart_Bung)
            {
                if ((int)ACTORINDEX.A_CROW != _kProperty._kParentActor.ActorIndex)
                {
                    _kProperty._kParentActor.Play3DVoice("26_Tayo_3", false, false, true);
                }
                else
                {
                    _kProperty._kParentActor.Play3DVoice("18_WooWa_3");
                }
            }
            else if (kParentProp.GetJongryu() == ActorPropJongryu.DuckTube)
            {
                if ((int)ACTORINDEX.A_CROW != _kProperty._kParentActor.ActorIndex)
                {
                    _kProperty._kParentActor.Play3DVoice("16_DuckTube", false, false, true);
                }
                else
                {
                    _kProperty._kParentActor.Play3DVoice("18_WooWa_3");
                }
            }
            else if (kParentProp.GetJongryu() == ActorPropJongryu.BusStation || kParentProp.GetJongryu() == ActorPropJongryu.BusStation_Small)
            {
                if ((int)ACTORINDEX.A_CROW != _kProperty._kParentActor.ActorIndex)
                {
                    _kProperty._kParentActor.Play3DVoice("23_Station", false, false, true);
                }
                else
                {
                    _kProperty._kParentActor.Play3DVoice("18_WooWa_2");
                }
            }
            else if (kParentProp.GetJongryu() == ActorPropJongryu.BoatTube)
            {
                _kProperty._kParentActor.Play3DVoice_Random("18_WooWa", 3, false, 1, true);
            }
            else if (kParentProp.GetJongryu() == ActorPropJongryu.Swing)
            {
                _kProperty._kParentActor.Play3DVoice_Random("20_Haha", 3, false, 1, true);
            }
        }
    }

    public override bool Process()
    {
        if (0 == _iStep)
        {
            // Waits for the one-shot sit clip to stop, then cross-fades to sit_idle once; after
            // that Process does nothing and keeps returning true.
            bool bIsPlaying = base.Process();

            if (false == bIsPlaying)
            {
                DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_SIT_IDLE);
                _iStep = 1;
            }
        }

        return true;
    }
};

internal class ActorAniState_JustSit : ActorAniStateBase
{
    public ActorAniState_JustSit(ActorAniStateGlobalProperty kProperty)
        : base(eActorAnimationState.ACTOR_ANISTATE_JUSTSIT, kProperty)
    {
    }

    // Public Function
    public override void Start()
    {
        // Goes straight to the seated loop with no one-shot clip and no voice.
        DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_SIT_IDLE);
    }

    public override bool Process()
    {
        return true;
    }
};

internal class ActorAniState_Lie : ActorAniStateBase
{
    private int _iStep;

    public ActorAniState_Lie(ActorAniStateGlobalProperty kProperty)
        : base(eActorAnimationState.ACTOR_ANISTATE_LIE, kProperty)
    {
    }

    // Public Function
    public override void Start()
    {
        // Same two-step pattern as Sit: lie now, lie_idle from Process once lie stops.
        DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_LIE);
        if ((int)ACTORINDEX.A_CROW != _kProperty._kParentActor.ActorIndex)
        {
            // Picks one of 4 "25_Bed" clips. Only A_CROW uses the fixed line instead.
            _kProperty._kParentActor.Play3DVoice_Random("25_Bed", 4, false, 1, true);
        }
        else
        {
            _kProperty._kParentActor.Play3DVoice("18_WooWa_2");
        }
    }

    public override bool Process()
    {
        if (0 == _iStep)
        {
            bool bIsPlaying = base.Process();

            if (false == bIsPlaying)
            {
                // Switching _iStep makes this request happen only once.
                DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_LIE_IDLE);
                _iStep = 1;
            }
        }

        return true;
    }
};


internal class ActorAniState_Floating : ActorAniStateBase
{
    public ActorAniState_Floating(ActorAniStateGlobalProperty kProperty)
        : base(eActorAnimationState.ACTOR_ANISTATE_FLOATING, kProperty)
    {
    }

    // Public Function
    public override void Start()
    {
        DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_FLOATING);
    }

    public override bool Process()
    {
        // Never reports an end, so the state lasts until something outside switches it.
        return true;
    }
}

internal class ActorAniState_Dance : ActorAniStateBase
{
    public ActorAniState_Dance(ActorAniStateGlobalProperty kProperty)
        : base(eActorAnimationState.ACTOR_ANISTATE_DANCE, kProperty)
    {
    }

    // Public Function
    public override void Start()
    {
        DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_DANCE);
        // Uses the same random voice set as the Swing prop.
        _kProperty._kParentActor.Play3DVoice_Random("20_Haha", 3, false, 1, true);
    }

    public override bool Process()
    {
        return true;
    }
}

internal class ActorAniState_Angry : ActorAniStateBase
{
    public ActorAniState_Angry(ActorAniStateGlobalProperty kProperty)
        : base(eActorAnimationState.ACTOR_ANISTATE_ANGRY, kProperty)
    {
        // The voice plays when the state object is built, not in Start, so entering the state adds
        // no voice of its own.
        _kProperty._kParentActor.Play3DVoice_Random("21_Angry", 2, false, 1, true);
    }

    public override void Start()
    {
        DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_ANGRY);
    }

    public override bool Process()
    {
        return true;
    }
}

internal class ActorAniState_Love : ActorAniStateBase
{
    public ActorAniState_Love(ActorAniStateGlobalProperty kProperty)
        : base(eActorAnimationState.ACTOR_ANISTATE_LOVE, kProperty)
    {
    }

    public override void Start()
    {
        _kProperty._kParentActor.Play3DVoice("18_WooWa_1");
        DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_LOVE);
    }

    public override bool Process()
    {
        return true;
    }
}

internal class ActorAniState_Happy : ActorAniStateBase
{
    public ActorAniState_Happy(ActorAniStateGlobalProperty kProperty)
        : base(eActorAnimationState.ACTOR_ANISTATE_HAPPY, kProperty)
    {
    }

    public override void Start()
    {
        _kProperty._kParentActor.Play3DVoice("20_Haha_2");
        DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_HAPPY);
    }

    public override bool Process()
    {
        return true;
    }
}
