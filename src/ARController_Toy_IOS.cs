/*
 * iOS ARKit version of the toy controller. It turns a held press into drag placement of the chosen
 * stage through the base BackItemPos, and releasing the press finishes the placement. Its Awake
 * runs the base setup and sets a global shader light value.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.XR.iOS;


public class ARController_Toy_IOS : ARController_Toy_Base
{
	public ARController_Toy_IOS()
	{
	}
	
	void Awake()
	{
		base.Awake();

		Shader.SetGlobalFloat( "_GlobalLightEstimation" , 1.0f );
	}
	
	void Update()
	{
		if (ARController_Toy_Base.ms_iChoiseBack < 0)
		{
			return;
		}
		
		if (UICamera.selectedObject != m_UIRoot && UICamera.selectedObject != null)
		{
			return;
		}

		// While the button is held, each frame's hit moves the stage. A miss returns Vector3.zero
		// and is skipped, so a hit exactly at the world origin is also ignored.
		if ( Input.GetButton("Fire1") )
		{
			Vector3 vPos = HitTest();
			if(vPos != Vector3.zero)
			{
				BackItemPos( vPos , null , false );
			}
		}

		if (Input.GetButtonUp("Fire1") )
		{
			BackItemPos( Vector3.zero , null , true );
		}	
	}
	
	Vector3 HitTest()
	{
		Vector3 pos = Vector3.zero;
		Vector3 vViewportPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
		ARPoint point = new ARPoint {
			x = vViewportPos.x,
			y = vViewportPos.y
		};
		
		ARHitTestResultType[] resultTypes = {
			ARHitTestResultType.ARHitTestResultTypeExistingPlaneUsingExtent, 
			ARHitTestResultType.ARHitTestResultTypeHorizontalPlane, 
			ARHitTestResultType.ARHitTestResultTypeFeaturePoint
		}; 
		
		// Hit types are tried in priority order: planes within their extent, then any horizontal
		// plane, then feature points. The first type with any result wins.
		foreach (ARHitTestResultType resultType in resultTypes)
		{
			if (HitTestWithResultType (point, resultType, out pos))
			{
				return pos;
			}
		}
		
		return pos;
	}

	bool HitTestWithResultType (ARPoint point, ARHitTestResultType resultType, out Vector3 vPos)
	{
		List<ARHitTestResult> hitResults = UnityARSessionNativeInterface.GetARSessionNativeInterface().HitTest(point, resultType);
		if (hitResults.Count > 0) {
			// Only the first result is used; the loop returns on its first pass.
			foreach (var hitResult in hitResults) {
				vPos =  UnityARMatrixOps.GetPosition (hitResult.worldTransform);
				return true;
			}
		}
		vPos = Vector3.zero;
		return false;
	}
}
