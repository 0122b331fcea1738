/*
 * Spawns effect prefabs from an inspector list by index, at a position, with a rotation, or
 * parented to a transform, and rescales them when the global place scale differs from 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalFXManager : SingletonMonoDontDestroy<GlobalFXManager>
{
	public List<GameObject> m_listFX;

	void Awake()
	{
		// Setup runs only when Init succeeds; a null list is replaced by an empty one so the index
		// checks can read Count.
		if( !Init() )
		{
			return;
		}

		if( m_listFX == null )
		{
			m_listFX = new List<GameObject>();
		}
	}

	public void PlayFX_Pos( int iIndex, Vector3 vPos )
	{
		// An index out of range or a null slot spawns nothing.
		if( iIndex >= 0
			&& iIndex < m_listFX.Count
			&& m_listFX[iIndex] != null
			)
		{
			GameObject pkObj = Instantiate( m_listFX[iIndex] );
			pkObj.transform.position = vPos;
			pkObj.transform.localRotation = Quaternion.identity;
			pkObj.transform.localScale = Vector3.one;

			if(GlobalConstant.g_fPlaceScale != 1f) {
				GameUtil.ParticleScaleTransform(pkObj.transform, GlobalConstant.g_fPlaceScale);
			}
		}
	}

	public void PlayFX_PosRot( int iIndex, Vector3 vPos, Quaternion vRot )
	{
		if( iIndex >= 0
			&& iIndex < m_listFX.Count
			&& m_listFX[iIndex] != null
			)
		{
			GameObject pkObj = Instantiate( m_listFX[iIndex] );
			pkObj.transform.position = vPos;
			pkObj.transform.rotation = vRot;
			pkObj.transform.localScale = Vector3.one;

		if(GlobalConstant.g_fPlaceScale != 1f) {
				GameUtil.ParticleScaleTransform(pkObj.transform, GlobalConstant.g_fPlaceScale);
			}
		}
	}

	public void PlayFX_Attach( int iIndex, Transform kParent )
	{
		if( iIndex >= 0
			&& iIndex < m_listFX.Count
			&& m_listFX[iIndex] != null
			)
		{
			GameObject pkObj = Instantiate( m_listFX[iIndex] );
			// Parent first, so the zero local position and identity rotation place the effect at
			// the parent's origin.
			pkObj.transform.parent = kParent;
			pkObj.transform.localPosition = Vector3.zero;
			pkObj.transform.localRotation = Quaternion.identity;
			pkObj.transform.localScale = Vector3.one;

			if(GlobalConstant.g_fPlaceScale != 1f) {
				GameUtil.ParticleScaleTransform(pkObj.transform, GlobalConstant.g_fPlaceScale);
			}
		}
	}
}
