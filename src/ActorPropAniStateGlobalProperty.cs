/*
 * Data shared by one prop's animation states: the owning prop, the Animation component they all
 * play on, and flags.
 */
using UnityEngine;

public class ActorPropAniStateGlobalProperty
{
    public ActorProp _kParentActorProp;
    public Animation _kAni;
    public bool _bPlayStop;
    
    public bool _bPlaySoundOnce;

    public ActorPropAniStateGlobalProperty(ActorProp kParent, Animation kAnimation)
    {
        _kParentActorProp = kParent;
        _kAni = kAnimation;
        _bPlayStop = false;
    }
}
