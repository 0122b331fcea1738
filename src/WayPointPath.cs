/*
 * An ordered list of WayPoint children, collected once in Awake in hierarchy order; children added
 * or reordered later are not in it. Lookups step along that order, forward or, with bReverse,
 * backward, and return null off either end or for a point not in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class WayPointPath : MonoBehaviour
{
    public int indexPath = 0;
    List<WayPoint> wayPoints;

    void Awake()
    {
        wayPoints = new List<WayPoint>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            WayPoint wayPoint = transform.GetChild(i).GetComponent<WayPoint>();
            if (wayPoint != null)
            {
                wayPoints.Add(wayPoint);
            }
        }
    }

    public WayPoint FindNeareastPoint(Vector3 position)
    {
        WayPoint nearests = null;
        // Strict less-than keeps the earlier point on a tie; an empty list returns null.
        float minDistance = float.MaxValue;
        for (int i = 0; i < wayPoints.Count; ++i)
        {
            WayPoint candidate = wayPoints[i];
            float distance = Vector3.Distance(candidate.transform.position, position);
            if (distance < minDistance)
            {
                nearests = candidate;
                minDistance = distance;
            }
        }
        return nearests;
    }

    public WayPoint GetNextPoint(WayPoint point, bool bReverse = false)
    {
        if (point == null)
        {
            return null;
        }

        int indexPoint = wayPoints.IndexOf(point);
        if (indexPoint < 0)
        {
            return null;
        }

        // For example, index 2 with bReverse gives 1, while index 0 with bReverse gives -1 and so
        // null.
        int indexNextPoint = !bReverse ? indexPoint + 1 : indexPoint - 1;
        if (indexNextPoint < 0 || indexNextPoint >= wayPoints.Count)
        {
            return null;
        }

        return wayPoints[indexNextPoint];
    }

    public WayPoint GetFirstPoint(bool bReverse = false)
    {
        if (wayPoints == null || wayPoints.Count == 0)
        {
            return null;
        }

        // bReverse swaps which end counts as first, and GetLastPoint mirrors it.
        int indexFirst = !bReverse ? 0 : wayPoints.Count - 1;
        return wayPoints[indexFirst];
    }

    public WayPoint GetLastPoint(bool bReverse = false)
    {
        if (wayPoints == null || wayPoints.Count == 0)
        {
            return null;
        }

        int indexLast = !bReverse ? wayPoints.Count - 1 : 0;
        return wayPoints[indexLast];
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        // Lines join consecutive children by hierarchy order, including children without a
        // WayPoint.
        for (int i = 0; i < transform.childCount - 1; ++i)
        {
            Vector3 from = transform.GetChild(i).position;
            Vector3 to = transform.GetChild(i + 1).position;
            Gizmos.DrawLine(from, to);
        }
    }

    public List<WayPoint> GetWayPointList()
    {
        return wayPoints;
    }
}
