/*
 * Dispatches animation events for an ActorProp on the parent transform, in the same way as the
 * Actor version but with no voice handler. Effect spawns the event's prefab on this object or on a
 * named child. The sound handlers forward to the cached ActorProp. Start repeats the parent lookup
 * only when Awake found nothing and a parent exists.
 */
using UnityEngine;

public class AnimationEventCallbackProp : MonoBehaviour
{
    /// <summary>
    /// Null when there is no parent or the parent has no ActorProp; both sound handlers then return
    /// without playing anything.
    /// </summary>
    private ActorProp m_kUnit = null;

    void Awake()
    {
        if (transform.parent != null)
        {
            m_kUnit = transform.parent.GetComponent<ActorProp>();
        }
    }

    void Start()
    {
        if (m_kUnit == null && transform.parent != null)
        {
            m_kUnit = transform.parent.GetComponent<ActorProp>();
        }
    }
    void Effect(AnimationEvent animationEvent)
    {
        GameObject kAddEffect = animationEvent.objectReferenceParameter as GameObject;
        if (kAddEffect == null)
        {
            return;
        }

        Vector3 vParticlePos = Vector3.zero;
        Transform trParticleParent = transform;
        if (animationEvent.stringParameter != null && animationEvent.stringParameter.Length > 0)
        {
            Transform trChild = GameUtil.FindChildByName(animationEvent.stringParameter, transform);
            if (trChild != null)
            {
                // intParameter 1 keeps this object as the parent and uses the child's local
                // position as the offset; any other value parents the particle to the child at its
                // origin.
                if (animationEvent.intParameter == 1)
                {
                    vParticlePos = trChild.localPosition;
                }
                else
                {
                    trParticleParent = trChild;
                }
            }
        }

        GameObject kParticle = Instantiate(kAddEffect);

        kParticle.transform.parent = trParticleParent;
        kParticle.transform.localPosition = vParticlePos;
        kParticle.transform.localRotation = Quaternion.identity;
        kParticle.transform.localScale = Vector3.one;

        // The placement-scale pass runs only for a global scale other than 1.
        if (GlobalConstant.g_fPlaceScale != 1.0f)
        {
            GameUtil.ParticleScaleTransform(kParticle.transform, GlobalConstant.g_fPlaceScale);
        }
    }

    void CameraShakeEffect(AnimationEvent animationEvent)
    {
    }

    void SoundPlay(AnimationEvent animationEvent)
    {
        if (m_kUnit == null)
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


        // Events without an AudioClip as their object reference are ignored; intParameter == 1
        // becomes Play3D's second argument.
        AudioClip kSoundClip = animationEvent.objectReferenceParameter as AudioClip;
        if (kSoundClip == null)
        {
            return;
        }

        SoundObject kSoundObject = m_kUnit.GetSoundObject();
        if (kSoundObject != null)
        {
            kSoundObject.Play3D(kSoundClip, animationEvent.intParameter == 1, false);
        }
    }
}
