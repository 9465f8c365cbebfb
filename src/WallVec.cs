using UnityEngine;

/// <summary>
/// One side of a wall: the wall's centre line carried out by half the thickness to the left (side
/// 0) or the right (side 1) of its direction, and the curve that the wall is given by.
/// </summary>
public class WallVec
{
	/// <summary>
	/// The bulge of a curve: the height of the arc over the straight line between its ends,
	/// positive to the left of the direction.
	/// </summary>
	public class Curve
	{
		public float arcHeight;
	}

	public Wall wall;
	public int side;
	public DefineCurveUsing curveMethod = DefineCurveUsing.ArcHeight;
	public Curve curve = new Curve();
	public WallSide wallSide;

	public WallVec(Wall wall, int side)
	{
		this.wall = wall;
		this.side = side;
	}

	public float arcHeight
	{
		get { return curve.arcHeight; }
		set { curve.arcHeight = value; }
	}

	/// <summary>
	/// Radius of the wall's circle; 0 when straight.
	/// </summary>
	public float radius
	{
		get
		{
			float h = Mathf.Abs(wall.GetArcHeight());
			float halfChord = (wall.offsetEndPt - wall.offsetStartPt).magnitude / 2f;
			return h < Wall.eps ? 0f : (h * h + halfChord * halfChord) / (2f * h);
		}
	}

	public Vector3 offsetStartPt
	{
		get { return wall.SidePoint(side, 0f); }
	}

	public Vector3 offsetEndPt
	{
		get { return wall.SidePoint(side, wall.length); }
	}

	/// <summary>
	/// The ends of the side, which stay where they are while the wall is moved or scaled.
	/// </summary>
	public Vector3 stableSidePt
	{
		get { return offsetStartPt; }
	}

	public Vector3 stableSideEndPt
	{
		get { return offsetEndPt; }
	}
}
