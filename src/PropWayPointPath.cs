/*
 * Holds an ordered path of PropWayPoint children, gathered once in Awake in hierarchy order, and
 * walks it by list index. The nearest-point lookup, the next-step lookup and the end lookups all
 * read that one list, and the reverse flag swaps which end counts as first and which counts as
 * last.
 */
using UnityEngine; 
using System.Collections.Generic;

public class PropWayPointPath : MonoBehaviour
{
	private List<PropWayPoint> wayPoints;

	private void Awake()
	{
		wayPoints = new List<PropWayPoint>();
		for(int i = 0; i < transform.childCount; ++i)
		{
			var point = transform.GetChild(i).GetComponent<PropWayPoint>();
			if(point != null)
			{
				wayPoints.Add(point);
			}
		}
	}
	
	/// <summary>
	/// 求距离指定位置最近的点
	/// </summary> 
	/// <param name="position">世界坐标</param>
	public PropWayPoint FindNeareastPoint(Vector3 position)
	{
		PropWayPoint result = null;
		float minDistance = float.MaxValue;
		for(int i = 0; i < wayPoints.Count; ++i)
		{
			var point = wayPoints[i]; 
			float distance = Vector3.Distance(point.transform.position, position);
			// The strict comparison keeps the earliest point on a tie, and an empty path yields
			// null.
			if(distance < minDistance)
			{
				result = point;
				minDistance = distance;
			} 
		} 
		return result;
	} 

    public PropWayPoint GetNextPoint(PropWayPoint point, bool bReverse=false)
    {
        if (point == null) return null;
        // IndexOf compares references, so a point from another path gives -1 and the method
        // returns null.
        int index = wayPoints.IndexOf(point);
        if (index < 0) return null;
        int nextIndex = !bReverse ? index + 1 : index - 1;
        // Stepping past either end returns null rather than wrapping around; for example, index 2
        // of 3 points going forward gives 3, which is out of range.
        if (nextIndex < 0 || nextIndex >= wayPoints.Count) return null;
        PropWayPoint nextPoint = wayPoints[nextIndex];
        return nextPoint;
    }

    public PropWayPoint GetFirstPoint(bool bReverse = false)
    {
        if (wayPoints == null || wayPoints.Count == 0) return null;
        int index = !bReverse ? 0 : wayPoints.Count-1;
        PropWayPoint firstPoint = wayPoints[index];
        return firstPoint;
    }

    public PropWayPoint GetLastPoint(bool bReverse = false)
    {
        if (wayPoints == null || wayPoints.Count == 0) return null;
        int index = !bReverse ? wayPoints.Count - 1 : 0;
        return wayPoints[index];
    }

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		// Lines join consecutive children, including children without a PropWayPoint, so the drawn
		// line can differ from the stored list.
		for(int i = 0; i < transform.childCount-1; ++i)
		{ 
			Vector3 from = transform.GetChild(i).position;
			Vector3 to = transform.GetChild(i+1).position;
			Gizmos.DrawLine(from, to);
		}
	}

    public List<PropWayPoint> GetWayPointList()
    {
        return wayPoints;
    }
}
