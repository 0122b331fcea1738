using UnityEngine;

public static class MathUtils
{
	// Closest point to P on the segment from A to B.
	public static Vector3 GetClosestPoint2Line(Vector3 A, Vector3 B, ref Vector3 P)
	{
		Vector3 ab = B - A;
		float fLenSq = Vector3.Dot(ab, ab);
		if (fLenSq <= 0f)
			return A;
		float t = Mathf.Clamp01(Vector3.Dot(P - A, ab) / fLenSq);
		return A + ab * t;
	}
}
