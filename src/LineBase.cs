using UnityEngine;

/// <summary>
/// A line between startPt and endPt; ratio 0 is the start and 1 the end.
/// </summary>
public abstract class LineBase
{
	public Vector3 startPt { get; set; }
	public Vector3 endPt { get; set; }

	public abstract Vector3 GetPoint(float ratio);

	public abstract Vector3 GetNormal(float ratio);

	public Vector3 GetPoint(WhichEnd end)
	{
		return end == WhichEnd.Start ? startPt : endPt;
	}

	/// <summary>
	/// Unit direction from start towards end, the same at both ends of a straight line.
	/// </summary>
	public Vector3 GetDirection(WhichEnd end)
	{
		return (endPt - startPt).normalized;
	}
}
