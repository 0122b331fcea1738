/*
 * Carries a scroll view's position and panel clip offset across instances through static fields.
 * Each frame saves both values, and a new instance restores them in Awake unless they are zero.
 */
using UnityEngine;
 
public class ScrollViewKeeper : MonoBehaviour
{
	private UIPanel m_kPanel;
	private static Vector3 ms_vSavePos = Vector3.zero;
	private static Vector2 ms_vSaveOffset = Vector3.zero;
	
	void Awake()
	{
		m_kPanel = transform.GetComponent<UIPanel>();
		
		if (ms_vSavePos != Vector3.zero)
			transform.position = ms_vSavePos;
		
		if (m_kPanel != null && ms_vSaveOffset != Vector2.zero)
			m_kPanel.clipOffset = ms_vSaveOffset;
	}
	
	void Update()
	{
		if (m_kPanel != null)
			ms_vSaveOffset = m_kPanel.clipOffset;
		
		ms_vSavePos = transform.position;
	}
}
