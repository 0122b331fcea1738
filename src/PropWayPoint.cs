/*
 * Marks one waypoint of a PropWayPointPath, with reverse and stay settings for that point, and
 * caches the parent path in Awake.
 */
using UnityEngine; 

public class PropWayPoint : MonoBehaviour
{
	[SerializeField]
	public bool reverse = false;
	[SerializeField]
	public float stayTime = 0f;
	
	private PropWayPointPath m_parent;

    private void Awake()
    {
        m_parent = transform.parent.GetComponent<PropWayPointPath>(); 
    }
	
	private void OnEnable()
	{
		   
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		// The gizmo color shows where the point sits among its siblings: cyan for the first child,
		// magenta for the last, and green otherwise or when the parent has fewer than two
		// children.
		if(transform.parent != null && transform.parent.childCount > 1)
		{
			if(transform.parent.GetChild(0) == transform)
			{
				Gizmos.color = Color.cyan; 				
			}
			else if(transform.parent.GetChild(transform.parent.childCount-1) == transform)
			{
				Gizmos.color = Color.magenta; 
			}
		}
		Gizmos.DrawSphere(transform.position, 0.05f * GlobalConstant.g_fPlaceScale);
	}

    public PropWayPointPath GetPathParent()
    {
        return m_parent;
    }
}
