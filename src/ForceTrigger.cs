/*
 * Pushes any graded-free actor that stays inside this trigger along the trigger's forward axis,
 * optionally playing a sound and voice and steering the camera. Awake caches the owning ActorProp,
 * and OnTriggerStay then runs each physics step while an actor collider overlaps, so everything
 * below may repeat until the prop or the actor reports graded.
 */
using UnityEngine;

public class ForceTrigger : MonoBehaviour 
{
	ActorProp m_parentProp;
	public float ForceValue = 2f;
	public int cameraFollow = 0;
	public bool finalForce = false;
	public AudioClip forceSound;
	public string voiceName;
	public int   voiceRandomCount;
	public bool voiceKeep;

	void Awake()
	{
		// The owning prop is looked for on the parent first, then one level higher.
		m_parentProp = transform.parent.GetComponent<ActorProp>();
		if(m_parentProp == null)
			m_parentProp = transform.parent.parent.GetComponent<ActorProp>();
	}
	
	void OnTriggerStay(Collider other)
	{
        if (other.transform.parent == null)
        {
			return;
		}
		if( other.transform.parent.parent == null )
		{
			return;
		}
		// Once the owning prop is graded, the trigger stops acting on anyone.
		if( m_parentProp != null && m_parentProp.GetGraded())
		{
			return;
		}
		if( !other.gameObject.tag.Equals("Actor") )
		{
			return;
		}
		
		// The Actor component sits four levels above the collider that entered.
		Actor kActor = other.transform.parent.parent.parent.parent.GetComponent<Actor>();
		if( kActor != null )
		{
			if( kActor.GetGraded() )
			{
				return;
			}
			
			if( forceSound != null )
			{
				if( m_parentProp != null )
				{
					m_parentProp.GetSoundObject().Play3D(forceSound, false, true);
				}
			}

			// A voiceRandomCount of 0 plays the named clip as is; any other count picks at random
			// among that many variants.
			if( voiceName != null && voiceName.Length > 0 )
			{
				// A_CROW (actor index 2) always plays a fixed voice instead of the configured one.
				if(kActor.ActorIndex != (int)ACTORINDEX.A_CROW)
				{
					if(voiceRandomCount == 0)
					{
						kActor.Play3DVoice(voiceName, !voiceKeep, false ,voiceKeep);
					}
					else
					{
						kActor.Play3DVoice_Random(voiceName , voiceRandomCount, !voiceKeep ,1, voiceKeep);
					}
				}
				else
				{
					kActor.Play3DVoice("20_Haha_1", false ,false,false );
				}
				
			}
			
			// A ForceValue of 0 makes this a sound-and-voice trigger only, with no camera change
			// or push.
			if(ForceValue == 0f)
				return;
			// Mode 1 hands the camera to this actor only if nothing is being followed yet; mode 2
			// queues a switch to KeyboardMove while the third-person view is active.
			if(cameraFollow == 1)
			{
				if( SingletonMono<CameraManager>.Instance != null && SingletonMono<CameraManager>.Instance.GetTargetObject() == null)
				{
					SingletonMono<CameraManager>.Instance.SetTarget(kActor.transform);
					SingletonMono<CameraManager>.Instance.ChangeWoker(CameraType.Follow3);
				}
			}
			else if(cameraFollow == 2)
			{
				if(CameraManager.m_eCurCameType == CameraType.Follow3)////当前视角为第3视角时
				{
					if( SingletonMono<CameraManager>.Instance != null)
					{
						SingletonMono<CameraManager>.Instance.ChangeWokerReserve(CameraType.KeyboardMove , 2);
					}
				}
			}

			kActor.ClearPath();
			// The push is forward scaled twice, e.g. ForceValue 2 with a place scale of 0.5 gives
			// a force of length 1.
			kActor.DoForce(transform.forward * ForceValue * GlobalConstant.g_fPlaceScale);
			kActor.OnActorPropOut();
			
			Vector3 vForward = transform.forward;
			// Zeroing y keeps the model turning only around the vertical axis.
			vForward.y = 0f;
			kActor.SetModelRotate(vForward, false);
			if(finalForce)
			{
				kActor.SetFinalForce(true);
			}
		}
	}
}
