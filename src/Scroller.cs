/*
 * Moves the object diagonally in local space at 5 units per second on x and y, and reverses
 * direction at a fixed distance.
 */
using UnityEngine; 

public class Scroller : MonoBehaviour
{ 
	private Vector3 m_vSpeed;
	private Vector3 m_vStartPos;
	
	private void Awake()
	{
		m_vStartPos = transform.localPosition;
		m_vSpeed = new Vector3(5f, 5f, 0f);
	}

	private void Update()
	{
		Vector3 vPos = transform.localPosition;
		vPos += m_vSpeed * Time.deltaTime;
		transform.localPosition = vPos;
		
		Vector3 vOffset = vPos - m_vStartPos;
		// Speed flips once the offset passes 200 units; the check compares squared lengths, so no
		// square root is needed.
		if (vOffset.sqrMagnitude > 200f * 200f)
		{
			m_vSpeed = m_vSpeed * -1;
		}
	}  
}
