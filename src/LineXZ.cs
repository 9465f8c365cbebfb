using UnityEngine;

/// <summary>
/// A straight line in the XZ plane.
/// </summary>
public class LineXZ : LineBase
{
	public static LineXZ Create(Vector3 start, Vector3 end)
	{
		LineXZ line = new LineXZ();
		line.startPt = start;
		line.endPt = end;
		return line;
	}

	public override Vector3 GetPoint(float ratio)
	{
		return Vector3.Lerp(startPt, endPt, ratio);
	}

	/// <summary>
	/// Unit perpendicular in XZ, a quarter turn anticlockwise from the direction seen from above.
	/// </summary>
	public override Vector3 GetNormal(float ratio)
	{
		Vector3 dir = endPt - startPt;
		dir.y = 0f;
		dir.Normalize();
		return new Vector3(-dir.z, 0f, dir.x);
	}
}
