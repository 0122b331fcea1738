/*
 * Drives one animation state of an actor on a legacy Unity Animation component, sharing data with
 * sibling states through an ActorAniStateGlobalProperty. Subclasses put entry work in Start,
 * per-tick checks in Process and cleanup in End, and call DoAnimationLegacy to pick clips.
 * DoAnimationLegacy maps a motion enum to a clip name, skips repeat requests, and hands the clip
 * to DoAnimationClipLegacy. DoAnimationClipLegacy sets the speed, plays or cross-fades the clip
 * and restarts the play timer. The stored clip, its speed and that timer are then read by Process,
 * IsCurClipOver and the clip time and speed accessors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActorAniStateBase
{
    /// <summary>
    /// The property object is shared, so building any state clears _bAttackStart for every state
    /// that uses it.
    /// </summary>
    public ActorAniStateBase(eActorAnimationState eState,
                             ActorAniStateGlobalProperty kProperty)
    {
        _eState = eState;
        _kProperty = kProperty;
        _kProperty._bAttackStart = false;
    }

    // Public Function
    public virtual void Start()
    {
    }

    /// <summary>
    /// Returns true only while a clip has been started and the Animation component still reports it
    /// playing by name; subclasses treat false as that clip having stopped or never started.
    /// </summary>
    public virtual bool Process()
    {
        if (null == _kCurClip)
        {
            return false;
        }

        if (   false == _kProperty._kAni.IsPlaying(_kCurClip.name))
        {
            return false;
        }
        
        return true;
    }

    public virtual void End()
    {
        // Clearing the motion and clip lets the next DoAnimationLegacy call pass the repeat check,
        // and makes DoAnimationLegacy_Reset do nothing.
        _eCurMotion     = eActorAnimationDefine.ACTOR_ANI_NONE;
        _kCurClip       = null;
        _bIsEnableDelay = false;
    }

    public void DoAnimationLegacy_Reset()
    {
        // Replays the last requested motion immediately, bypassing the unchanged check. It does
        // nothing while the motion is ACTOR_ANI_NONE.
        if ( eActorAnimationDefine.ACTOR_ANI_NONE != _eCurMotion )
        {
            DoAnimationLegacy(_eCurMotion, bImm:true);
        }
    }

    public AnimationClip DoAnimationLegacy(eActorAnimationDefine eMotion, float fSpeed = 1.0f, bool bImm = false)
    {
        // Repeat requests with the same motion and speed are ignored unless bImm is set. This lets
        // callers request a clip every frame without restarting it; a speed of 0 counts as 1.
        if (false == bImm &&
            _eCurMotion == eMotion &&
            _fMotionSpeed == (0.0f == fSpeed ? 1.0f : fSpeed))
        {
            return null;
        }

        // The motion is recorded before the clip lookup, so it is kept even when no clip exists; a
        // later request for the same motion at the same speed then returns null without a lookup.
        _eCurMotion = eMotion;

        if (null != _kProperty._kAni)
        {
            AnimationClip kClip = GetClip(eMotion);

            if(null == kClip)
            {
                return null;
            }

            // Example: a call with fSpeed 0 plays at 1 and stores 1, so a following call with 0 or
            // 1 for the same motion counts as a repeat.
            if (0.0f == fSpeed)
                fSpeed = 1.0f;

            DoAnimationClipLegacy(kClip, fSpeed, bImm);

            return kClip;
        }

        return null;

    }

    public AnimationClip DoAnimationLegacy(string strMotion, float fSpeed = 1.0f, bool bImm = false)
    {
        // Unlike the enum overload, the repeat check here compares clip references and leaves
        // _eCurMotion unchanged, so DoAnimationLegacy_Reset still replays the last motion
        // requested by enum.
        if (null != _kProperty._kAni)
        {
            AnimationClip kClip = GetClip(strMotion);

            if (false == bImm &&
            _kCurClip == kClip &&
            _fMotionSpeed == (0.0f == fSpeed ? 1.0f : fSpeed) )
            {
                return null;
            }


            if(null == kClip)
            {
                return null;
            }

            if (0.0f == fSpeed)
                fSpeed = 1.0f;

            DoAnimationClipLegacy(kClip, fSpeed, bImm);

            return kClip;
        }

        return null;
    }

    public void DoAnimationClipLegacy(AnimationClip kClip, float fSpeed, bool bImm = false)
    {
        // Clip and speed are stored first so the repeat checks and the current-clip accessors see
        // the new clip.
        _kCurClip = kClip;
        _fMotionSpeed = fSpeed;
        // Speed goes on the clip's AnimationState before playback starts.
        _kProperty._kAni[kClip.name].speed = fSpeed;

        if (kClip.name != null)
        {
            // bImm jumps straight to the clip with Play; otherwise CrossFade blends from whatever
            // is playing.
            if (bImm)
            {
                _kProperty._kAni.Play(kClip.name);
            }
            else
            {
                _kProperty._kAni.CrossFade(kClip.name);
            }
        }
        
        // Restarts the timer that IsCurClipOver compares with the clip length, on every start
        // including immediate replays.
        _kCurClipPlayTime.Reset();
    }

    public AnimationClip GetClip(eActorAnimationDefine eMotion)
    {
        return GetClip(GetRealMotionString(eMotion));
    }

    public AnimationClip GetClip(string strMotion)
    {
        return _kProperty._kAni.GetClip(strMotion);
    }

    public bool IsCurClipOver()
    {
        // With no clip the clip counts as over. The check uses the timer reset when the clip last
        // started, not the Animation component's own clip time.
        if(null != _kCurClip)
        {
            return _kCurClipPlayTime.GetElapsedTimeFloat() >= _kCurClip.length;
        }

        return true;
    }

    public string GetRealMotionString(eActorAnimationDefine eMotion)
    {
        string strMotion = null;
        // Motions not listed here, ACTOR_ANI_NONE among them, give null.
        switch (eMotion)
        {
            case eActorAnimationDefine.ACTOR_ANI_SPAWN:
                strMotion = "drop";
                break;
            case eActorAnimationDefine.ACTOR_ANI_IDLE:
                strMotion = "idle";
                break;
            case eActorAnimationDefine.ACTOR_ANI_WALK:
                strMotion = "walk";
                break;
            case eActorAnimationDefine.ACTOR_ANI_IDLE_1:
                strMotion = "idle_1";
                break;
            case eActorAnimationDefine.ACTOR_ANI_IDLE_2:
                strMotion = "idle_2";
                break;
            case eActorAnimationDefine.ACTOR_ANI_DRAG:
                strMotion = "drag";
                break;
            case eActorAnimationDefine.ACTOR_ANI_SIT:
                strMotion = "sit";
                break;
            case eActorAnimationDefine.ACTOR_ANI_LIE:
                strMotion = "lie";
                break;
            case eActorAnimationDefine.ACTOR_ANI_LIE_IDLE:
                strMotion = "lie_idle";
                break;
            case eActorAnimationDefine.ACTOR_ANI_SIT_IDLE:
                strMotion = "sit_idle";
                break;
            case eActorAnimationDefine.ACTOR_ANI_FLOATING:
                strMotion = "floating";
                break;
            case eActorAnimationDefine.ACTOR_ANI_SWIM:
                strMotion = "swim";
                break;
            case eActorAnimationDefine.ACTOR_ANI_DANCE:
                strMotion = "dance";
                break;
            case eActorAnimationDefine.ACTOR_ANI_ANGRY:
                strMotion = "angry";
                break;
            case eActorAnimationDefine.ACTOR_ANI_LOVE:
                strMotion = "love";
                break;
            case eActorAnimationDefine.ACTOR_ANI_HAPPY:
                strMotion = "happy";
                break;
        }

        return strMotion;
    }

    public float GetCurClipTime()
    {
        // -1 marks that no clip has been started since the last End.
        if(null != _kCurClip)
        {
            return _kProperty._kAni[_kCurClip.name].time;
        }
        return -1.0f;
    }

    public void SetCurClipTime(float fTime)
    {
        if (null != _kCurClip)
        {
            _kProperty._kAni[_kCurClip.name].time = fTime;
        }
    }

    public float GetCurClipSpeed()
    {
        if (null != _kCurClip)
        {
            return _kProperty._kAni[_kCurClip.name].speed;
        }
        return -1.0f;
    }

    public void SetCurClipSpeed(float fSpeed)
    {
        if (null != _kCurClip)
        {
            _kProperty._kAni[_kCurClip.name].speed = fSpeed;
        }
    }

    public void SetDontPrevDir(bool bValue)
    {
        _bDontPrevDir = bValue;
    }

    /// <summary>
    /// Coroutine that slows the current clip to 0.01 for fPauseTime, then restores the speed read
    /// at the start. It exits at once when there is no clip (speed -1), when the speed is already
    /// at or below 0.01, so a second pause started during the first cannot record 0.01 as the speed
    /// to restore, or when _bIsEnableDelay is false, as End leaves it.
    /// </summary>
    public IEnumerator PauseCurClip(float fPauseTime)
    {
        float fOldSpeed = GetCurClipSpeed();
        if(0.01f >= fOldSpeed || false == _bIsEnableDelay)
        {
            yield break;
        }

        TimeHelper kDelay = new TimeHelper(true, true);

        while (true)
        {
            // The slow speed is reapplied every frame, overriding any speed change made elsewhere
            // until the pause ends.
            SetCurClipSpeed(0.01f);
            if (fPauseTime <= kDelay.GetElapsedTime())
            {
                break;
            }
            yield return null;
        }
        SetCurClipSpeed(fOldSpeed);

        yield return null;
    }

    public bool GetIsPrevClear()
    {
        return _bClearPrev;
    }

    public bool GetIsAllClear()
    {
        return _bClearOldState;
    }

    public bool GetIsEnableDelay()
    {
        return _bIsEnableDelay;
    }

    public eActorAnimationState GetState()
    {
        return _eState;
    }

    public eActorAnimationState GetNextState()
    {
        return _eNextState;
    }

    // Local
    protected eActorAnimationState _eState;

    protected bool _bClearOldState;
    protected bool _bClearPrev;
    /// <summary>
    /// Gates PauseCurClip; End resets it to false.
    /// </summary>
    protected bool _bIsEnableDelay;
    protected bool _bDontPrevDir;
    
    protected ActorAniStateGlobalProperty _kProperty;

    /// <summary>
    /// The last motion requested by enum; DoAnimationLegacy_Reset replays it.
    /// </summary>
    protected eActorAnimationDefine _eCurMotion;
    protected AnimationClip _kCurClip;
    /// <summary>
    /// Restarted whenever a clip is played; read by IsCurClipOver.
    /// </summary>
    protected TimeHelper _kCurClipPlayTime = new TimeHelper(true, true);
    /// <summary>
    /// Speed of the last started clip, compared by the repeat checks in both DoAnimationLegacy
    /// overloads.
    /// </summary>
    protected float _fMotionSpeed           = 1.0f;
    /// <summary>
    /// Set by subclasses that name a follow-up state; returned by GetNextState.
    /// </summary>
    protected eActorAnimationState _eNextState;

};
