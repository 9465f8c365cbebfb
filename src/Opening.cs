using System.Collections.Generic;
using UnityEngine;
using Walkthrough2D;
using Walkthrough2D.AreaModule;

/// <summary>
/// A door, window or other opening in a wall. Its span is given as distances along the wall's
/// centre line, the same on either side, and its bottom and top as heights above the storey floor.
/// </summary>
public class Opening : BaseObject
{
	public const float MINIMUM_WIDTH = 0.3f;
	public const float MINIMUM_HEIGHT = 0.3f;

	public Wall wall;
	public bool isDoor;
	public float startDist;
	public float endDist;
	public float bottom;
	public float top;
	/// <summary>
	/// A bay window, which stands out of the wall with a floor of its own.
	/// </summary>
	public bool isBay;
	/// <summary>
	/// The architraves on the two sides of the opening.
	/// </summary>
	public Skirting[] arch = { new Skirting(), new Skirting() };

	/// <summary>
	/// How thick the plaster at a wall's face is, the strip of an opening's floor there.
	/// </summary>
	const float PLASTER_DEPTH = 0.015f;

	/// <summary>
	/// The opening as seen from each side of its wall.
	/// </summary>
	public OpeningSide[] oSides;

	public bool isWindow
	{
		get { return window != null; }
	}

	public OpeningSide GetOpeningSide(WallSide side)
	{
		return oSides[side.side];
	}

	public Door door
	{
		get { return GetComponent<Door>(); }
	}

	public Window window
	{
		get { return GetComponent<Window>(); }
	}

	public bool HasBayFloor
	{
		get { return isBay; }
	}

	public List<Skirting> GetAllArchitraves()
	{
		return new List<Skirting>(System.Array.FindAll(arch, a => a.isEnabled));
	}

	/// <summary>
	/// The ends of the opening on its wall's centre line, at the storey's floor, in world space.
	/// </summary>
	public void GetWorldEndPoints(out Vector3 start, out Vector3 end)
	{
		start = GetWorldStartPt();
		end = GetWorldEndPt();
	}

	public Vector3 GetWorldStartPt()
	{
		return wall.storey.transform.TransformPoint(wall.PointAt(startDist));
	}

	public Vector3 GetWorldEndPt()
	{
		return wall.storey.transform.TransformPoint(wall.PointAt(endDist));
	}

	/// <summary>
	/// Makes the opening's object in a wall.
	/// </summary>
	public static Opening Create(Wall wall, string name, int id, bool isDoor)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(wall.transform, false);
		Opening opening = go.AddComponent<Opening>();
		opening.uniqueId = id;
		opening.wall = wall;
		opening.storey = wall.storey;
		opening.isDoor = isDoor;
		wall.openings.Add(opening);
		return opening;
	}

	public float ArcWidth()
	{
		return endDist - startDist;
	}

	public float Height()
	{
		return top - bottom;
	}

	/// <summary>
	/// Height of the opening as seen from a side of its wall.
	/// </summary>
	public float GetArchHeight(int side)
	{
		return Height();
	}

	public void SetStart(float dist)
	{
		startDist = dist;
		Place();
	}

	public void SetEnd(float dist)
	{
		endDist = dist;
		Place();
	}

	/// <summary>
	/// The span (x) and heights (y) of the opening, with the span kept within the wall when
	/// clampToWall is set.
	/// </summary>
	public Rect GetOpeningParametricRect(int side, bool clampToWall)
	{
		float start = startDist, end = endDist;
		if (clampToWall)
		{
			start = Mathf.Clamp(start, 0f, wall.length);
			end = Mathf.Clamp(end, 0f, wall.length);
		}
		return new Rect(start, bottom, end - start, Height());
	}

	public bool IsDistanceInOpening(float dist, int side)
	{
		return dist >= startDist && dist <= endDist;
	}

	public bool isHeightInOpening(float height, int side)
	{
		return height >= bottom && height <= top;
	}

	/// <summary>
	/// Takes the opening out of its wall, whose sides close where it was.
	/// </summary>
	public void DestroySides()
	{
		wall.openings.Remove(this);
		wall.RequestHeightUpdate();
	}

	/// <summary>
	/// Puts the opening's object at its start on the wall, its x axis along the wall.
	/// </summary>
	public void Place()
	{
		Vector3 dir = wall.DirectionAt(startDist);
		transform.position = wall.storey.transform.TransformPoint(wall.PointAt(startDist) + new Vector3(0f, bottom, 0f));
		transform.rotation = wall.storey.transform.rotation * Quaternion.Euler(0f, Mathf.Atan2(-dir.z, dir.x) * Mathf.Rad2Deg, 0f);
		UpdateSides();
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null)
		{
			box.center = new Vector3(ArcWidth() / 2f, Height() / 2f, 0f);
			box.size = new Vector3(ArcWidth(), Height(), wall.thickness);
		}
		wall.RequestHeightUpdate();
	}

	/// <summary>
	/// Each side's floor in the opening, from the wall's middle to its face, and the plaster
	/// strip of it at the face.
	/// </summary>
	void UpdateSides()
	{
		if (oSides == null)
		{
			oSides = new OpeningSide[2];
			for (int side = 0; side < 2; side++)
			{
				OpeningSide o = new OpeningSide { opening = this, side = wall.wallVecs[side].wallSide, areaMesh = new AreaMesh(), plasterMesh = new AreaMesh() };
				o.areaMesh.sceneElement = o.plasterMesh.sceneElement = new SceneElement(o);
				oSides[side] = o;
			}
		}
		float plasterShare = 1f - PLASTER_DEPTH / (wall.thickness / 2f);
		for (int side = 0; side < 2; side++)
		{
			List<Vector3> vertices = new List<Vector3>(), plaster = new List<Vector3>();
			List<int> triangles = new List<int>(), plasterTriangles = new List<int>();
			wall.AddStrip(vertices, triangles, side, 0f, startDist, endDist);
			wall.AddStrip(plaster, plasterTriangles, side, plasterShare, startDist, endDist);
			oSides[side].side = wall.wallVecs[side].wallSide;
			oSides[side].areaMesh.mesh = new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray() };
			oSides[side].plasterMesh.mesh = new Mesh { vertices = plaster.ToArray(), triangles = plasterTriangles.ToArray() };
		}
	}

	#region file IO
	/// <summary>
	/// Reads one door, window or (empty) opening record within the Openings group of its wall,
	/// as Wall.Read does. Returns null if no Opening results.
	/// </summary>
	public static GameObject Read(ApexFormat io, short ioFlags, string kind)
	{
		bool isDoor = kind == "door";
		if (Utils.HasBit(ioFlags, ApexFormat.CREATE_NEW) && io.wall == null)
			Utils.LogError("Opening.Read(): not called within a Token.Openings group");
		string name;
		int uniqueId;
		GameObject ret = io.ReadObjectHeader(ioFlags, out name, out uniqueId);
		Opening opening = null;
		if (Utils.HasBit(ioFlags, ApexFormat.CREATE_NEW) && io.wall != null)
			opening = Create(io.wall, name, uniqueId, isDoor);
		else if (ret != null)
			opening = ret.GetComponent<Opening>();
		if (opening == null)
			return null;

		opening.startDist = io.ReadFloat("startDist");
		opening.endDist = io.ReadFloat("endDist");
		opening.bottom = io.ReadFloat("bottom");
		opening.top = io.ReadFloat("top");
		if (isDoor || kind == "window")
			opening.SetUp(isDoor);
		opening.Place();
		if (isDoor)
		{
			opening.door.type = io.ReadEnum<Door.Type>("doorType");
			opening.door.swingLeft = io.ReadBool("swingLeft");
			opening.door.CreatePanels();
		}
		return opening.gameObject;
	}

	/// <summary>
	/// Gives the opening its door, with the body its leaves swing on, or its window, tagged
	/// "Window" with the collider that a swinging door meets; one it has already stays.
	/// </summary>
	public void SetUp(bool asDoor)
	{
		if (asDoor && door == null)
		{
			gameObject.AddComponent<Rigidbody>();
			gameObject.AddComponent<Door>().opening = this;
		}
		else if (!asDoor && window == null)
		{
			tag = "Window";
			gameObject.AddComponent<BoxCollider>();
			gameObject.AddComponent<Window>().opening = this;
		}
	}

	public void Write(ApexFormat io)
	{
		Door door = GetComponent<Door>();
		io.WriteObjectHeader(isDoor ? "door" : window != null ? "window" : "opening", ApexFormat.CREATE_NEW, uniqueId, name);
		io.Write("startDist", startDist);
		io.Write("endDist", endDist);
		io.Write("bottom", bottom);
		io.Write("top", top);
		if (isDoor)
		{
			io.Write("doorType", door.type.ToString());
			io.Write("swingLeft", door.swingLeft);
		}
	}
	#endregion file IO
}
