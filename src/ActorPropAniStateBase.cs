/*
 * Plays a prop's animation states on a legacy Unity Animation component held in a shared property
 * object. Motion enum values map to clip names, and the clip found is started either at once with
 * Play or blended in with CrossFade. Each start records the current clip and speed and resets a
 * timer. Process and IsCurClipOver use these to report whether the clip is still playing or has
 * run its length. Start clears the shared stop flag, and End forgets the current motion and clip.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ActorPropAniStateBase
{
    protected eActorPropAnimationState _eState;

    protected float _fMotionSpeed = 1.0f;

    protected bool _bClearOldState;
    protected bool _bClearPrev;
    protected bool _bIsEnableDelay;
    protected bool _bDontPrevDir;

    protected ActorPropAniStateGlobalProperty _kProperty;

    protected eActorPropAnimationDefine _eCurMotion;
    protected AnimationClip _kCurClip;

    /// <summary>
    /// Reset on every clip start, so its elapsed time counts from when the current clip began.
    /// </summary>
    protected TimeHelper _kCurClipPlayTime = new TimeHelper(true, true);

    protected eActorPropAnimationState _eNextState;

    public ActorPropAniStateBase(eActorPropAnimationState eState, ActorPropAniStateGlobalProperty kProperty)
    {
        _eState = eState;
        _kProperty = kProperty;
    }

    public virtual void Start()
    {
        _kProperty._bPlayStop = false;
    }

    public virtual bool Process()
    {
        // Returns false when no clip has been started or the Animation no longer reports it
        // playing, and true only while it is still running.
        if (_kCurClip == null)
            return false;

        if (_kProperty._kAni.IsPlaying(_kCurClip.name) == false)
            return false;

        return true;
    }

    public virtual void End()
    {
        // Clearing the motion lets a later request for the same motion pass the repeat check in
        // DoAnimationLegacy.
        _eCurMotion = eActorPropAnimationDefine.ACTORPROP_ANI_NONE;
        _kCurClip = null;
        _bIsEnableDelay = false;
    }

    public void DoAnimationLegacy_Reset()
    {
        // Replays the current motion at speed 1 with Play, bypassing the repeat check.
        if (_eCurMotion != eActorPropAnimationDefine.ACTORPROP_ANI_NONE)
            DoAnimationLegacy(_eCurMotion, 1.0f, true);
    }

    public AnimationClip DoAnimationLegacy(eActorPropAnimationDefine eMotion, float fSpeed = 1.0f, bool bImm = false)
    {
        // A repeat request for the same motion at the same effective speed is skipped unless bImm
        // is set, with a speed of 0 counted as 1. For example, with LOOP playing at 1.0, a call
        // for LOOP with speed 0 returns null and changes nothing.
        if (bImm == false && _eCurMotion == eMotion && _fMotionSpeed == (fSpeed == 0.0f ? 1.0f : fSpeed))
            return null;

        // Recorded before the clip lookup, so the motion is kept even when no clip is found and
        // null is returned.
        _eCurMotion = eMotion;

        if (_kProperty._kAni != null)
        {
            AnimationClip kClip = GetClip(eMotion);
            if (kClip == null)
                return null;

            if (fSpeed == 0.0f) fSpeed = 1.0f;

            DoAnimationClipLegacy(kClip, fSpeed, bImm);
            return kClip;
        }
        return null;
    }

    public AnimationClip DoAnimationLegacy(string strMotion, float fSpeed = 1.0f, bool bImm = false)
    {
        if (_kProperty._kAni != null)
        {
            AnimationClip kClip = GetClip(strMotion);

            // This overload checks for a repeat by clip reference and leaves _eCurMotion
            // unchanged.
            if (bImm == false && _kCurClip == kClip && _fMotionSpeed == (fSpeed == 0.0f ? 1.0f : fSpeed))
                return null;

            if (kClip == null)
                return null;

            if (fSpeed == 0.0f) fSpeed = 1.0f;

            DoAnimationClipLegacy(kClip, fSpeed, bImm);
            return kClip;
        }
        return null;
    }

    public void DoAnimationClipLegacy(AnimationClip kClip, float fSpeed, bool bImm = false)
    {
        _kCurClip = kClip;
        _fMotionSpeed = fSpeed;
        // The speed is set on the clip's AnimationState before it is played. Play starts it at
        // once, and CrossFade blends it in from what is playing.
        _kProperty._kAni[kClip.name].speed = fSpeed;

        if (kClip.name != null)
        {
            if (bImm == true)
                _kProperty._kAni.Play(kClip.name);
            else
                _kProperty._kAni.CrossFade(kClip.name);
        }

        _kCurClipPlayTime.Reset();
    }

    public AnimationClip GetClip(eActorPropAnimationDefine eMotion)
    {
        return GetClip(GetRealMotionString(eMotion));
    }

    public AnimationClip GetClip(string strMotion)
    {
        return _kProperty._kAni.GetClip(strMotion);
    }

    public bool IsCurClipOver()
    {
        if (_kCurClip != null)
        {
            // The timer's elapsed time is compared with the clip length, ignoring speed. For
            // example, a 2-second clip at speed 2 is only reported over after 2 seconds on the
            // timer.
            float fCurTime = _kCurClipPlayTime.GetElapsedTimeFloat();
            return fCurTime >= _kCurClip.length;
        }

        return true;
    }

    public string GetRealMotionString(eActorPropAnimationDefine eMotion)
    {
        string strMotion = null;

        // Motions with no case here, including NONE, give null.
        switch (eMotion)
        {
            case eActorPropAnimationDefine.ACTORPROP_ANI_PLAY: strMotion = "play"; break;
            case eActorPropAnimationDefine.ACTORPROP_ANI_START: strMotion = "start"; break;
            case eActorPropAnimationDefine.ACTORPROP_ANI_LOOP: strMotion = "loop"; break;
            case eActorPropAnimationDefine.ACTORPROP_ANI_END: strMotion = "end"; break;
            case eActorPropAnimationDefine.ACTORPROP_ANI_SPAWN: strMotion = "spawn"; break;

            case eActorPropAnimationDefine.ACTORPROP_ANI_IDLE: strMotion = "idle"; break;
            case eActorPropAnimationDefine.ACTORPROP_ANI_OPEN: strMotion = "open"; break;
            case eActorPropAnimationDefine.ACTORPROP_ANI_CLOSE: strMotion = "close"; break;
        }
        return strMotion;
    }

    public float GetCurClipTime()
    {
        // -1 means no clip is current.
        if (_kCurClip != null)
            return _kProperty._kAni[_kCurClip.name].time;
        return -1.0f;
    }

    public void SetCurClipTime(float fTime)
    {
        if (_kCurClip != null)
            _kProperty._kAni[_kCurClip.name].time = fTime;
    }

    public float GetCurClipSpeed()
    {
        if (_kCurClip != null)
            return _kProperty._kAni[_kCurClip.name].speed;
        return -1.0f;
    }

    public void SetCurClipSpeed(float fSpeed)
    {
        if (_kCurClip != null)
            _kProperty._kAni[_kCurClip.name].speed = fSpeed;
    }

    public void SetDontPrevDir(bool bValue)
    {
        _bDontPrevDir = bValue;
    }

    public IEnumerator PauseCurClip(float fPauseTime)
    {
        float fOldSpeed = GetCurClipSpeed();

        // Does nothing when the clip is already at or below 0.01 speed, or when delay is disabled.
        if (fOldSpeed <= 0.01f || _bIsEnableDelay == false)
            yield break;

        TimeHelper kDelay = new TimeHelper(true, true);
        while (true)
        {
            // The near-zero speed is set again every frame until fPauseTime has passed, and then
            // the speed saved before the pause is restored.
            SetCurClipSpeed(0.01f);

            if (kDelay.GetElapsedTime() >= fPauseTime)
                break;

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

    public eActorPropAnimationState GetState()
    {
        return _eState;
    }

    public eActorPropAnimationState GetNextState()
    {
        return _eNextState;
    }
}
