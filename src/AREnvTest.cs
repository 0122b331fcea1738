/*
 * Sets up and drives an AR test scene on top of ARController_Toy_Base. Awake copies inspector
 * values into static and global state. Start either loads actors and hides stage objects, or
 * applies the placement scale. Update turns held Fire1 input into raycast hits for BackItemPos,
 * and ends with a call on release.
 */
using UnityEngine;
using System.Collections;

public class AREnvTest :ARController_Toy_Base
{
	public bool VirtualARControl;
	public bool AwakeScale;
    public float TestScale = 1.0f;

    public bool StartScale = true;

    public bool bUseBlobshadow = true;

    /// <summary>
    /// Layer mask with only bit 17 set, so the raycast in HitTest only hits colliders on layer 17.
    /// </summary>
    int m_iVirtualLayer = 1 << 17;
	void Awake()
	{
        if (!ServiceManager.ms_bUseAutoOff)
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Shader.SetGlobalFloat("_GlobalLightEstimation", 1.0f);

        InitBase();
        ms_bVirtualAR = VirtualARControl;
        ms_bENVTest = true;
        GlobalConstant.g_fPlaceScale = TestScale;
        if (AwakeScale)
			transform.localScale = new Vector3 (GlobalConstant.g_fPlaceScale, GlobalConstant.g_fPlaceScale, GlobalConstant.g_fPlaceScale);
	}

    // Use this for initialization
    IEnumerator Start()
    {
		if (VirtualARControl) {
			yield return new WaitForEndOfFrame ();
            ActorManager.Load(null, true);
			yield return new WaitForEndOfFrame ();
			if (stageObjects != null) {
				for (int i = 0; i < stageObjects.Length; ++i) {
					stageObjects [i].gameObject.SetActive (false);
				}
			}
		}else if (StartScale ) {
			transform.localScale = new Vector3 (GlobalConstant.g_fPlaceScale, GlobalConstant.g_fPlaceScale, GlobalConstant.g_fPlaceScale);
		}
        ActorManager.AllUnitBlowShadow(bUseBlobshadow);
        
        yield return null;
    }
	
	// Update is called once per frame
	void Update () 
	{
		// A negative ms_iChoiseBack skips all input handling, including the release call.
		if (0 > ms_iChoiseBack  )
			return;
		
		// Input is ignored while the UI camera has an object other than m_UIRoot selected.
		if( ( UICamera.selectedObject != m_UIRoot ) && ( UICamera.selectedObject != null ) )
			return ;
		
		if( Input.GetButton( "Fire1" ) )
		{
			Vector3 vClick = HitTest();
			// HitTest returns Vector3.zero when the ray misses, so misses are not forwarded.
			if( Vector3.zero != vClick )
				BackItemPos( vClick, null, false );
		}
	
		if( Input.GetButtonUp( "Fire1" ) )
			BackItemPos(Vector3.zero, null, true);
	}

	//
	// Mouse click detection
	//
	Vector3 HitTest()
	{
		Vector3 vResult = Vector3.zero;
		Ray kRay = Camera.main.ScreenPointToRay( Input.mousePosition );

		RaycastHit kHit;
        if (Physics.Raycast(kRay, out kHit, 1000.0f, m_iVirtualLayer))
			vResult = kHit.point;

		return vResult;
	}

	void OnDestroy()
	{
		ActorManager.Clear();
	}
}
