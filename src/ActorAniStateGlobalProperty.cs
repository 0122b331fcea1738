/*
 * Holds the data shared by all animation states of one actor or prop: the owner, its Animation
 * component, motion and attack flags, and speeds. Each constructor fills only one owner field and
 * leaves the other null.
 */
using UnityEngine;

public class ActorAniStateGlobalProperty
{
    public Actor _kParentActor      = null;
    public ActorProp _kParentActorProp = null;
    public Animation _kAni;

    public bool _bLocomotion;
    public bool _bAttackStart;
    public bool _bLoopCancel;
    /// <summary>
    /// The initializer true is overridden to false by both constructors.
    /// </summary>
    public bool _bCeremonyResult = true;

    public Vector3 _vWantDir = Vector3.zero;
    public float _fMoveSpeed;
    public float _fAniMoveSpeed;

    public float _fAttackSpeed;
    public float _fLoopingTime;

    public ActorAniStateGlobalProperty(Actor kParent,
                                        Animation kAnimation)
    {
        _kParentActor = kParent;
        _kAni = kAnimation;

        _bAttackStart  = false;
        _bLocomotion = false;
        _bLoopCancel = false;
        
        _fMoveSpeed    = 6.0f;
        _fAttackSpeed  = 1.0f;
        // Locomotion divides the actor's move speed by this value to scale walk playback, so 1
        // means the actor's speed is used as is.
        _fAniMoveSpeed = 1.0f;

        _bCeremonyResult = false;
    }

    public ActorAniStateGlobalProperty(ActorProp kParent,
                                        Animation kAnimation)
    {
        _kParentActorProp = kParent;
        _kAni = kAnimation;

        _bAttackStart = false;
        _bLocomotion = false;
        _bLoopCancel = false;

        _fMoveSpeed = 6.0f;
        _fAttackSpeed = 1.0f;
        _fAniMoveSpeed = 1.0f;

        _bCeremonyResult = false;
    }
}
