using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point of a storey where walls end: the ends of the walls that meet there, which move
/// together.
/// </summary>
public class WallJoint
{
	const float SAME_POINT = 0.001f;

	/// <summary>
	/// Whether a joint is being dragged.
	/// </summary>
	public static bool isMoving;

	readonly Storey storey;
	readonly List<KeyValuePair<Wall, bool>> ends = new List<KeyValuePair<Wall, bool>>();

	/// <summary>
	/// The joint at the point, storey space, of the walls of the storey that start or end there.
	/// </summary>
	public WallJoint(Storey storey, Vector3 point)
	{
		this.storey = storey;
		for (Wall wall = storey.firstWall; wall != null; wall = wall.nextWall)
		{
			if (Utils.AlmostEqual(wall.offsetStartPt, point, SAME_POINT))
				ends.Add(new KeyValuePair<Wall, bool>(wall, true));
			else if (Utils.AlmostEqual(wall.offsetEndPt, point, SAME_POINT))
				ends.Add(new KeyValuePair<Wall, bool>(wall, false));
		}
	}

	public IEnumerable<Wall> walls
	{
		get
		{
			foreach (KeyValuePair<Wall, bool> end in ends)
				yield return end.Key;
		}
	}

	/// <summary>
	/// Where the joint is, in world space.
	/// </summary>
	public Vector3 pt
	{
		get
		{
			Wall wall = ends[0].Key;
			return storey.transform.TransformPoint(ends[0].Value ? wall.offsetStartPt : wall.offsetEndPt);
		}
	}

	/// <summary>
	/// Moves the ends of the walls at the joint to the point, keeping them on the storey's floor.
	/// </summary>
	public void MoveTo(Vector3 worldPoint)
	{
		Vector3 point = storey.transform.InverseTransformPoint(worldPoint);
		point.y = 0f;
		foreach (KeyValuePair<Wall, bool> end in ends)
		{
			Wall wall = end.Key;
			wall.SetLine(end.Value ? point : wall.offsetStartPt, end.Value ? wall.offsetEndPt : point);
		}
	}
}
