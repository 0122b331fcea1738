/*
 * Base controller for placing a chosen stage ("back") object in AR and managing the toys under the
 * stage objects. Awake sets the placement scale and InitBase resets the shared statics. InitBase
 * also collects the ToyRoot found under each stage object. Start waits a frame, loads actors,
 * waits again and hides every stage. Derived controllers call BackItemPos each frame while the
 * user drags, then once more with bClear set to finish placement. On destroy it clears the
 * instance and the actor, window and plane-tracking state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ARController_Toy_Base : MonoBehaviour
{
	/// <summary>
	/// Index into stageObjects of the back being placed; -1 means none. BackItemPos resets it to -1
	/// when a placement is cleared.
	/// </summary>
	public static int			ms_iChoiseBack = -1;

	public static	bool		ms_bFirstNaverPosition = true;
	
	public static	ARController_Toy_Base	ms_inst;
	[SerializeField]
	protected bool	EditorMode;

	public GameObject m_UIRoot;

	public Transform[] stageObjects;

	public static bool ms_bVirtualAR;
	public static bool ms_bENVTest = false;
	
	protected List<ToyRoot> m_listToys;

	protected Vector3	m_vFirstOffset = Vector3.zero;
	protected Vector3	m_vLastHitPos = Vector3.zero;
	
	/// <summary>
	/// The placement scale is set before InitBase, and BackItemPos applies it to the stage on every
	/// call.
	/// </summary>
	protected void Awake()
	{
		GlobalConstant.g_fPlaceScale = 0.2f;
		
		InitBase();
	}
	
	protected void InitBase()
	{
		// The statics persist across scene loads, so they are reset here to their startup values.
		ms_bENVTest = false;
		ms_bVirtualAR = false;

		ms_iChoiseBack = -1;

		ms_bFirstNaverPosition = true;

		CameraBase.ms_bDraging = false;

		ms_inst = this;

		m_listToys = new List<ToyRoot>();
		// stageObjects is read without a null check here, so it must be assigned in the scene.
		// Each stage contributes at most the first ToyRoot in its hierarchy.
		for(int i=0; i<stageObjects.Length; ++i)
		{
			ToyRoot toy = stageObjects[i].GetComponentInChildren<ToyRoot>();
			if(toy != null)
			{
				m_listToys.Add(toy);
			}
		}
	}

	void OnDestroy()
	{
		ms_inst = null;
		if (WindowManager.Instance != null)
			WindowManager.Instance.ClearAllJustNull();
		ActorManager.Clear();
		GlobalConstant.ShowPlane(true);
		TrackPlaneManager.Instance.gameObject.SetActive(false);

	}

	public void StageScale( float fScale )
	{
		for( int i = 0 ; i < stageObjects.Length ; ++i )
		{
			stageObjects[i].transform.localScale = new Vector3( fScale , fScale , fScale );
		}
	}

	IEnumerator Start()
	{
		// The frame waits put ActorManager.Load and the stage hiding after the end of the first
		// rendered frames, rather than inside scene startup.
		yield return new WaitForEndOfFrame();
		ActorManager.Load( null, true );
		yield return new WaitForEndOfFrame();
	
		if (stageObjects != null)
		{
			for (int i = 0; i < stageObjects.Length; ++i)
			{
				stageObjects[i].gameObject.SetActive(false);
			}
		}
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		ActorManager.AllUnitBlowShadow(false);
		ActorManager.SetAllGravity(false);
	}

	public void StageObjectEnable( int iIndex, bool bEnable )
	{
		if (iIndex >= 0 && iIndex < stageObjects.Length)
		{
			stageObjects[iIndex].gameObject.SetActive(bEnable);
		}
	}

	public void BackItemPos( Vector3 vWantPos , Transform kParent , bool bClear )
	{
		if(stageObjects == null)
			return;



		if ( ms_iChoiseBack >= 0 && ms_iChoiseBack < stageObjects.Length && stageObjects[ms_iChoiseBack] != null )
		{
			// A zero position with no parent is the "no hit" signal. The clear-only call from a
			// derived Update skips this block and runs only the bClear part.
			if ( vWantPos != Vector3.zero || kParent != null )
			{
				// The offset from the stage to the first drag point is recorded once per
				// placement; it is dropped back to zero when it is larger than 0.5.
				if(m_vFirstOffset == Vector3.zero)
				{
					m_vFirstOffset = vWantPos - stageObjects[ms_iChoiseBack].position;
					if(m_vFirstOffset.magnitude > 0.5f)
					{
						m_vFirstOffset = Vector3.zero;
					}
				}
				
				// The first move of a hidden stage activates it and plays its toy's effect, with
				// gravity turned off for all actors.
				if (!stageObjects[ms_iChoiseBack].gameObject.activeSelf)
				{
					stageObjects[ms_iChoiseBack].gameObject.SetActive(true);
					ToyRoot toy = ActorManager.GetToyRoot(ms_iChoiseBack + 1);
					if(toy != null)
					{
						ActorManager.SetAllGravity(false);
						
						toy.FXPlay();
					}
				}
				if (kParent != null)
				{
					stageObjects[ms_iChoiseBack].parent = kParent;
					stageObjects[ms_iChoiseBack].localPosition = Vector3.zero;
				}
				else
				{
					// The stage faces away from the camera on the horizontal plane. For example,
					// with the camera at (0,1,0) and the hit at (0,0,2), the vector to the camera
					// flattens to (0,0,-2), so forward becomes (0,0,1).
					stageObjects[ms_iChoiseBack].position = vWantPos;
					if(Camera.main != null)
					{
						Vector3 vToCamera = Camera.main.transform.position - vWantPos;
						vToCamera.y = 0;
						stageObjects[ms_iChoiseBack].transform.forward = -vToCamera.normalized;
					}
					m_vLastHitPos = stageObjects[ms_iChoiseBack].position;
				}
				// ActorManager identifies this stage as ms_iChoiseBack + 1. Its units stay hidden
				// while the stage is being moved and are shown again on clear.
				ActorManager.AllUnitShow(false, ms_iChoiseBack + 1);
				// Pitch is zeroed and the yaw is kept, so the stage stays upright whatever the
				// camera angle.
				stageObjects[ms_iChoiseBack].transform.rotation = Quaternion.Euler( 0 , stageObjects[ms_iChoiseBack].transform.rotation.eulerAngles.y , stageObjects[ms_iChoiseBack].transform.rotation.z );
				stageObjects[ms_iChoiseBack].transform.localScale = new Vector3( GlobalConstant.g_fPlaceScale , GlobalConstant.g_fPlaceScale , GlobalConstant.g_fPlaceScale );
			}
			
			// Clearing ends the placement: the menu item is deselected, this stage's units are
			// shown and reset to spawn state, and the selection and offset return to -1 and zero.
			if ( bClear )
			{
				if (BackMenuItem.m_OldItem != null)
				{
					BackMenuItem.m_OldItem.DeSelect();
					BackMenuItem.m_OldItem = null;
				}
				
				ActorManager.AllUnitShow(true, ms_iChoiseBack + 1);
				ActorManager.SetAllStateReset( UNITSTATE.STATE_SPAWN , ms_iChoiseBack + 1);
				ActorManager.SetAllPropStateReset( PROPSTATE.STATE_SPAWN , ms_iChoiseBack + 1);
				
				ms_iChoiseBack = -1;
				m_vFirstOffset = Vector3.zero;
				if(SoundManager.Instance != null)
					SoundManager.Instance.PlayBGM("bgm07", false, false);

				if(CommonButtonHandler.Instance != null)
					CommonButtonHandler.Instance.ScaleSliderTimeCheck(true);

				// Only the first completed placement since InitBase activates toy panel item 1.
				if (ms_bFirstNaverPosition)
				{
					if(ToyPanel.Instance != null)
						ToyPanel.Instance.SetActiveItem(1);
					ms_bFirstNaverPosition = false;
				}
			}
		}
	}
	void _QuitOnConnectionErrors()
	{
	}
	
	public void FloorShow(bool bShow)
	{
		for(int i=0; i<m_listToys.Count; ++i)
		{
			m_listToys[i].FloorShow(bShow);
		}
	}

	public bool GetEditorMode()
	{
		return EditorMode;
	}

}
