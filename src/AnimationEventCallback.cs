/*
 * Turns animation events on a model into particle effects and sounds for the Actor on its parent
 * transform. Effect instantiates the prefab carried by the event and attaches it to this object or
 * to a named child. The sound and voice handlers pass the event's int or string parameter to the
 * cached Actor. The Actor is looked up in Awake and again in Start, and the sound handlers do
 * nothing while neither lookup has found it.
 */
using UnityEngine;

public class AnimationEventCallback : MonoBehaviour 
{
    /// <summary>
    /// Stays null when there is no parent or the parent has no Actor; every sound handler then
    /// returns early.
    /// </summary>
    private Actor m_kUnit = null;

    void Awake()
    {
        if ( transform.parent != null )
        {
            m_kUnit = transform.parent.GetComponent<Actor>();
        }
    }

    void Start()
    {
        // A second lookup picks up an Actor that was added to the parent after Awake ran.
        if ( m_kUnit == null )
        {
            m_kUnit = transform.parent.GetComponent<Actor>();
        }
    }

    void Effect( AnimationEvent animationEvent )
    {
        GameObject kAddEffect = animationEvent.objectReferenceParameter as GameObject;
        if ( kAddEffect == null )
        {
            return;
        }
            
        Vector3 vParticlePos = Vector3.zero;
        Transform trParticleParent = transform;
        if ( animationEvent.stringParameter != null && animationEvent.stringParameter.Length > 0 )
        {
            Transform trChild = GameUtil.FindChildByName( animationEvent.stringParameter, transform );
            if ( trChild != null ) 
            {
                // With intParameter 1 the particle stays parented to this object and takes the
                // child's local position as its offset, so a child at (0, 1.5, 0) puts the effect
                // 1.5 above this object's origin. Any other value parents the particle to the
                // child at its origin. If no child has that name, the effect spawns at this
                // object's origin.
                if (animationEvent.intParameter == 1)
				{
                    vParticlePos = trChild.localPosition ;
				}
                else 
				{
					trParticleParent = trChild;
				}
            }
        }

        GameObject kParticle = Instantiate(kAddEffect);

        // Local position, rotation and scale are set after parenting, so they replace the prefab's
        // own transform values with the parent-relative ones chosen above.
        kParticle.transform.parent = trParticleParent;
        kParticle.transform.localPosition = vParticlePos;
        kParticle.transform.localRotation = Quaternion.identity;
        kParticle.transform.localScale = Vector3.one;

        // The extra scaling pass runs only when the global placement scale differs from 1.
        if ( GlobalConstant.g_fPlaceScale != 1.0f )
        {
            GameUtil.ParticleScaleTransform( kParticle.transform, GlobalConstant.g_fPlaceScale );
        }
    }

    void CameraShakeEffect( AnimationEvent animationEvent )
    {
    }

    void SoundPlay( AnimationEvent animationEvent)
    {
        if ( m_kUnit == null )
        {
            return;
        }

        m_kUnit.Play3DSound(animationEvent.intParameter, false);
    }

    void SoundPlayFromResource(AnimationEvent animationEvent)
    {
        if (m_kUnit == null)
        {
            return;
        }


        AudioClip kSoundClip = animationEvent.objectReferenceParameter as AudioClip;
        if (kSoundClip == null)
        {
            return;
        }

        SoundObject kSoundObject = m_kUnit.GetSoundObject();
        if(kSoundObject != null)
        {
            // The clip must come as the event's object reference; intParameter 1 becomes Play3D's
            // second argument.
            kSoundObject.Play3D(kSoundClip, animationEvent.intParameter == 1, false);
        }
    }

    void VoicePlay( AnimationEvent animationEvent)
    {
        if ( m_kUnit == null )
        {
            return;
        }

        // intParameter 1 uses the two-argument Play3DVoice call; any other value adds the extra
        // arguments false and true.
        if (animationEvent.intParameter == 1)
        {
            m_kUnit.Play3DVoice(animationEvent.stringParameter, false);
        }
        else
        {
            m_kUnit.Play3DVoice(animationEvent.stringParameter, false, false, true);
        }
        
    }
}
