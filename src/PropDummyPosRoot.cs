/*
 * Collects the PropDummyPos components on the direct children once, in Awake, and finds the one
 * nearest a world position. The list that GetDummyPointList returns is the same instance the
 * search reads, so changing it changes later lookups.
 */
using UnityEngine; 
using System.Collections.Generic;

public class PropDummyPosRoot : MonoBehaviour
{
	private List<PropDummyPos> dummyPoints;

	private void Awake()
	{
		dummyPoints = new List<PropDummyPos>();
		for(int i = 0; i < transform.childCount; ++i)
		{
			var point = transform.GetChild(i).GetComponent<PropDummyPos>();
			if(point != null)
			{
				dummyPoints.Add(point);
			} 
		}
	}
	
	/// <summary>
	/// 求距离指定位置最近的点
	/// </summary> 
	/// <param name="position">世界坐标</param>
	public PropDummyPos FindNeareastPoint(Vector3 position)
	{
		PropDummyPos result = null;
		float minDistance = float.MaxValue;
		for(int i = 0; i < dummyPoints.Count; ++i) 
		{
			 
			var point = dummyPoints[i]; 
			float distance = Vector3.Distance(point.transform.position, position);
			// The strict comparison keeps the earlier child on a tie, and an empty list returns
			// null.
			if(distance < minDistance)
			{
				result = point;
				minDistance = distance;
			} 
		} 
		return result;
	} 

    public List<PropDummyPos> GetDummyPointList()
    {
        return dummyPoints;
    }
}
