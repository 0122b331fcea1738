/*
 * Caches the ActorProp found two transform levels up and draws this point in the editor as a green
 * sphere sized by a global scale.
 */
using UnityEngine; 

public class PropDummyPos : MonoBehaviour
{ 
	private ActorProp m_parentProp;

    private void Awake()
    {
        m_parentProp = transform.parent.parent.GetComponent<ActorProp>();
    }

    private void OnEnable()
	{
		   
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(transform.position, 0.05f * GlobalConstant.g_fPlaceScale);
	}
}
