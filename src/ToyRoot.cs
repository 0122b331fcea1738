/*
 * Manages one toy: on Awake it registers with ActorManager, caches the sibling Props and Actors
 * roots, and gathers every MeshRenderer under Model/Floors so FloorShow can toggle them together.
 * When an FX child with an Animation exists and PlayFX is set, the model starts hidden; FXPlay
 * then shows the FX, plays it, and Update swaps back to the model once the animation stops.
 * Particle effects are rescaled by the global place scale whenever FXPlay or InFXScale is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToyRoot : MonoBehaviour 
{
	[SerializeField] int ToyIndex;

	UnityEngine.Transform m_actorPropRoot = null;
	PropRoot m_actorPropRootComp = null;
	UnityEngine.Transform m_actorRoot = null;
	ActorRoot m_actorRootComp = null;

	List<MeshRenderer> m_listFloorRenderers = null;

	UnityEngine.Transform	m_kFX = null;		// 效果
	UnityEngine.Transform	m_kInFX = null;		// 效果
	UnityEngine.Transform	m_kModel = null;	// 模型
	Animation	m_kFXAnimation = null;	// 效果Animation

	bool		m_bAniFinish = false;
	bool		m_bStartAni = false;	// 是否开始动画
	public bool	PlayFX = true;
	void Awake()
	{
		m_kFX = gameObject.transform.Find("FX");
		m_kModel = transform.Find("Model");
        if (m_kModel != null)
        {
			m_kInFX = m_kModel.Find("InFX");
		}
		ActorManager.AddToyRoot(this);

		m_listFloorRenderers = new List<MeshRenderer>();

		//===获取地板中的renderer
		m_actorPropRoot = transform.parent.Find("Props");
		if (m_actorPropRoot != null)
		{
			m_actorPropRootComp = m_actorPropRoot.GetComponent<PropRoot>();
		}
		m_actorRoot = transform.parent.Find("Actors");
		if (m_actorRoot != null)
        {
			m_actorRootComp = m_actorRoot.GetComponent<ActorRoot>();
		}
		Transform floors = transform.Find("Model/Floors");
		if(floors != null)
		{
			var curFloorComp = floors.GetComponent<MeshRenderer>();
			if(curFloorComp != null)
			{
				m_listFloorRenderers.Add(curFloorComp);
			}
			//===获取子物体的renderer
			var count = floors.childCount;
			if(count > 0)
			{
				// GetComponentsInChildren also returns the Floors object's own renderer, so it can
				// be listed twice; toggling it twice is harmless.
				var childComps = floors.GetComponentsInChildren<MeshRenderer>();
				if(childComps != null && childComps.Length > 0)
				{
					for(int i = 0; i < childComps.Length; ++i)
					{
						m_listFloorRenderers.Add(childComps[i]);
					}
				}
			}
		}
		
		if(m_kFX != null)
		{
			m_kFXAnimation = m_kFX.GetComponentInChildren<Animation>();
			// Without a playable animation the FX object is switched off and the model stays
			// visible from the start.
			if(PlayFX && m_kFXAnimation != null)
			{
				m_kModel.gameObject.SetActive(false);
			}
			else
			{
				m_kFX.gameObject.SetActive(false);
			}
		}
	}

	void Update () 
	{
		if(m_bStartAni && m_kFXAnimation != null)
		{
			if(!m_kFXAnimation.isPlaying)
			{
				// The swap runs only once per FXPlay; m_bAniFinish blocks it on later frames.
				if(!m_bAniFinish)
				{
					m_kFX.gameObject.SetActive(false);
					m_kModel.gameObject.SetActive(true);
				}

				m_bAniFinish = true;
			}
		}
	}

	public bool IsFXPlay()
	{
		if ( m_kFXAnimation != null )
		{
            // An inactive FX object counts as not playing even if the animation state says
            // otherwise.
            if (m_kFX.gameObject.activeSelf)
            {
				return m_kFXAnimation.isPlaying;
			}
			else
            {
				return false;
            }
		}
        return false;
	}
	public void FloorShow(bool bShow)
	{
		for(int i = 0; i < m_listFloorRenderers.Count; ++i)
		{
			m_listFloorRenderers[i].enabled = bShow;
		}
	}
	public Transform GetActorPropRoot()
	{
		return m_actorPropRoot;
	}

	public PropRoot GetActorPropRootComponent()
	{
		return m_actorPropRootComp;
	}

	public Transform GetActorRoot()
	{
		return m_actorRoot;
	}
	public ActorRoot GetActorRootComponent()
	{
		return m_actorRootComp;
	}

	public int GetToyIndex()
	{
		return ToyIndex;
	}

	public void FXPlay()
	{
		m_bStartAni = true;
		if(m_kFX != null)
		{
			m_kFX.gameObject.SetActive(true);
			if( m_kFXAnimation != null )
			{
				m_kModel.gameObject.SetActive(false);
				m_bAniFinish = false;
				m_kFXAnimation.Play();
			}
            GameUtil.ParticleScaleTransform(m_kFX, GlobalConstant.g_fPlaceScale);
		}
		if( m_kInFX != null )
        {
			GameUtil.ParticleScaleTransform2(m_kInFX, GlobalConstant.g_fPlaceScale);
		}
	}
	public void InFXScale()
    {
		if (m_kInFX != null)
		{
			GameUtil.ParticleScaleTransform2(m_kInFX, GlobalConstant.g_fPlaceScale);
		}
	}
}
