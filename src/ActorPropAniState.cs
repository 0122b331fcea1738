/*
 * Defines the animation states of props, built on ActorPropAniStateBase and its shared property.
 * Play runs one clip with sound and stops both in End; PlayStep plays start, then loop, and
 * requests the end clip on exit. PlayStartEnd holds on the start clip until _bPlayStop is raised,
 * then plays end and reports the base Process result. Idle, Spawn, Open and Close start one clip
 * immediately at speed 1, and PlayStartEnd and Spawn name IDLE as their next state.
 */
using UnityEngine;

internal class ActorPropAniState_Play : ActorPropAniStateBase
{
    public ActorPropAniState_Play(ActorPropAniStateGlobalProperty kProperty)
        : base(eActorPropAnimationState.ACTORPROP_ANISTATE_PLAY, kProperty)
    {
        _bClearPrev = true;
    }

    // Public Function
    public override void Start()
    {
        base.Start();

        _kProperty._kParentActorProp.Play3DSound(1, !_kProperty._bPlaySoundOnce);
        DoAnimationLegacy(eActorPropAnimationDefine.ACTORPROP_ANI_PLAY);
    }

    public override bool Process()
    {
        return true;
    }

    public override void End()
    {
        // Stops every clip on the component, then the sound, before the base cleanup.
        if (null != _kProperty._kAni)
        {
            _kProperty._kAni.Stop();
        }

        _kProperty._kParentActorProp.StopSound();

        base.End();
    }
};

internal class ActorPropAniState_PlayStep : ActorPropAniStateBase
{
    private int _iStep;

    public ActorPropAniState_PlayStep(ActorPropAniStateGlobalProperty kProperty)
        : base(eActorPropAnimationState.ACTORPROP_ANISTATE_PLAYSTEP, kProperty)
    {
    }

    // Public Function
    public override void Start()
    {
        base.Start();

        DoAnimationLegacy(eActorPropAnimationDefine.ACTORPROP_ANI_START);
        _kProperty._kParentActorProp.Play3DSound(1, !_kProperty._bPlaySoundOnce);
    }

    public override bool Process()
    {
        // Waits for the start clip to stop playing, then switches to the loop once.
        if (0 == _iStep)
        {
            bool bIsPlaying = base.Process();

            if (false == bIsPlaying)
            {
                DoAnimationLegacy(eActorPropAnimationDefine.ACTORPROP_ANI_LOOP);
                _iStep = 1;
            }
        }

        return true;
    }

    public override void End()
    {
        // On exit the end clip is requested and the prop sound stops.
        DoAnimationLegacy(eActorPropAnimationDefine.ACTORPROP_ANI_END);
        _kProperty._kParentActorProp.StopSound();
    }
};


internal class ActorPropAniState_PlayStartEnd : ActorPropAniStateBase
{
    private int _iStep;

    public ActorPropAniState_PlayStartEnd(ActorPropAniStateGlobalProperty kProperty)
        : base(eActorPropAnimationState.ACTORPROP_ANISTATE_PLAYSTARTEND, kProperty)
    {
        // IDLE is named as the state to follow this one.
        _eNextState = eActorPropAnimationState.ACTORPROP_ANISTATE_IDLE;
    }

    public override void Start()
    {
        base.Start();

        DoAnimationLegacy(eActorPropAnimationDefine.ACTORPROP_ANI_START);
        _kProperty._kParentActorProp.Play3DSound(1, !_kProperty._bPlaySoundOnce);
    }

    public override bool Process()
    {
        if (0 == _iStep)
        {
            // Stays on the start clip until something sets _bPlayStop, then requests the end clip
            // once.
            if (_kProperty._bPlayStop)
            {
                DoAnimationLegacy(eActorPropAnimationDefine.ACTORPROP_ANI_END);
                _iStep = 1;
            }
        }
        else
        {
            // From step 1 on, the result comes from the base Process for the end clip.
            return base.Process();
        }

        return true;
    }
};


internal class ActorPropAniState_Idle : ActorPropAniStateBase
{
    public ActorPropAniState_Idle(ActorPropAniStateGlobalProperty kProperty)
        : base(eActorPropAnimationState.ACTORPROP_ANISTATE_IDLE, kProperty)
    {
    }

    // Public Function
    public override void Start()
    {
        // Immediate play cuts straight to the clip with no cross-fade.
        DoAnimationLegacy(eActorPropAnimationDefine.ACTORPROP_ANI_IDLE, 1.0f, true);
    }

    public override bool Process()
    {
        return true;
    }
};


internal class ActorPropAniState_Spawn : ActorPropAniStateBase
{
    public ActorPropAniState_Spawn(ActorPropAniStateGlobalProperty kProperty)
        : base(eActorPropAnimationState.ACTORPROP_ANISTATE_SPAWN, kProperty)
    {
        // IDLE is named as the state to follow the spawn clip.
        _eNextState = eActorPropAnimationState.ACTORPROP_ANISTATE_IDLE;
    }

    // Public Function
    public override void Start()
    {
        DoAnimationLegacy(eActorPropAnimationDefine.ACTORPROP_ANI_SPAWN, 1.0f, true);
    }
};


internal class ActorPropAniState_Open : ActorPropAniStateBase
{
    public ActorPropAniState_Open(ActorPropAniStateGlobalProperty kProperty)
        : base(eActorPropAnimationState.ACTORPROP_ANISTATE_OPEN, kProperty)
    {
    }

    // Public Function
    public override void Start()
    {
        DoAnimationLegacy(eActorPropAnimationDefine.ACTORPROP_ANI_OPEN, 1.0f, true);
    }

};


internal class ActorPropAniState_Close : ActorPropAniStateBase
{
    public ActorPropAniState_Close(ActorPropAniStateGlobalProperty kProperty)
        : base(eActorPropAnimationState.ACTORPROP_ANISTATE_CLOSE, kProperty)
    {
    }

    // Public Function
    public override void Start()
    {
        DoAnimationLegacy(eActorPropAnimationDefine.ACTORPROP_ANI_CLOSE, 1.0f, true);
    }
};
