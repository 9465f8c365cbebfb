using UnityEngine;
using Walkthrough2D.AreaModule;

/// <summary>
/// The object of one face of a wall, with its mesh and the colliders of the face between the
/// wall's openings.
/// </summary>
public class WallSide : MonoBehaviour
{
	public Wall wall;
	public int side;
	/// <summary>
	/// The floor under the wall from its centre line to this face, where there is no opening.
	/// </summary>
	public AreaMesh areaMesh = new AreaMesh();

	/// <summary>
	/// The room that this face looks into, or null.
	/// </summary>
	public ArchRoom room
	{
		get
		{
			foreach (ArchRoom candidate in wall.storey.GetComponentsInChildren<ArchRoom>())
			{
				foreach (RoomSide<WallSide> roomSide in new FindPerimeterSides(candidate).Search())
				{
					if (roomSide.inside == this)
						return candidate;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Which side of its wall this is: 0 to the left of the wall's direction, 1 to the right.
	/// </summary>
	public int GetSideIndex()
	{
		return side;
	}

	public int GetIndexWithinWall()
	{
		return wall.wallVecs[0].wallSide == this ? 0 : 1;
	}

	public Vector3 start
	{
		get { return wall.wallVecs[side].offsetStartPt; }
	}

	public Vector3 end
	{
		get { return wall.wallVecs[side].offsetEndPt; }
	}

	/// <summary>
	/// Radius of the face of a curved wall: the outer face is half the thickness further out than
	/// the centre line.
	/// </summary>
	public float radius
	{
		get
		{
			float r = wall.wallVecs[0].radius;
			if (r == 0f)
			{
				return 0f;
			}
			bool outer = (wall.wallVecs[0].arcHeight > 0f) == (side == 0);
			return outer ? r + wall.thickness / 2f : r - wall.thickness / 2f;
		}
	}

	/// <summary>
	/// Where the face starts and ends, as distances along the wall's centre line.
	/// </summary>
	public void GetDistancesAlongWall(out float s, out float e)
	{
		s = 0f;
		e = wall.length;
	}
}
