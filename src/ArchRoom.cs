using System.Collections.Generic;
using UnityEngine;
using Walkthrough2D;
using Walkthrough2D.AreaModule;

/// <summary>
/// A room of a storey. It sits on its floor object, whose mesh is the room's outline (points in
/// storey space, in order around the room) cut into triangles.
/// </summary>
public class ArchRoom : BaseObject
{
	public List<Vector3> outline = new List<Vector3>();
	public bool isInterior = true;
	/// <summary>
	/// Whether the room's name and its dimensions are shown in the preview.
	/// </summary>
	public bool isToggleRoomName = true;
	public bool isToggleDimension = true;
	/// <summary>
	/// The room's areas, parts of its floor that do not overlap: the part under a ceiling lower
	/// than the unusable threshold; the rest of what lies under a ceiling lower than the low head
	/// height; and the floor where the ceiling is higher than both.
	/// </summary>
	public AreaMesh floorAreaMesh;
	public AreaMesh ceilingAreamesh;
	public AreaMesh unusableAreaMesh;

	public GameObject floorObj
	{
		get { return gameObject; }
	}

	/// <summary>
	/// The room's name, which its object carries; a new name is tracked for the views.
	/// </summary>
	public string roomName
	{
		get { return name; }
		set
		{
			name = value;
			SceneTrackers.OnRoomRenamed(element);
		}
	}

	public bool IsOnSameStorey(Transform target)
	{
		return storey.transform == target;
	}

	public static ArchRoom Create(Storey storey, string name, int id)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(storey.transform, false);
		ArchRoom room = go.AddComponent<ArchRoom>();
		room.uniqueId = id;
		room.storey = storey;
		return room;
	}

	/// <summary>
	/// Builds the floor mesh from the outline, its triangles facing up.
	/// </summary>
	public void CreateFloor()
	{
		// The room menu lists the rooms anew.
		if (Toolbar.self != null)
			Toolbar.NeedRoomUpdate();
		Vector2[] pts = outline.ConvertAll(Utils.To2D).ToArray();
		Vector3[] pts3D = outline.ToArray();
		int[] triangles = new Triangulator(ref pts, ref pts3D).Triangulate();
		for (int i = 0; i < triangles.Length; i += 3)
		{
			int first = triangles[i];
			triangles[i] = triangles[i + 2];
			triangles[i + 2] = first;
		}
		MeshFilter filter = GetComponent<MeshFilter>() ?? gameObject.AddComponent<MeshFilter>();
		if (GetComponent<MeshRenderer>() == null)
		{
			gameObject.AddComponent<MeshRenderer>();
		}
		filter.mesh = new Mesh { vertices = pts3D, triangles = triangles };
		if (floorAreaMesh == null)
		{
			floorAreaMesh = new AreaMesh { ownerRoom = this, sceneElement = element };
			ceilingAreamesh = new AreaMesh { ownerRoom = this, sceneElement = element, areaDependency = new LowHeadHeightAreaMesh(this) };
			unusableAreaMesh = new AreaMesh { ownerRoom = this, sceneElement = element };
		}
		floorAreaMesh.SetOutline(outline.ConvertAll(p => transform.TransformPoint(p)).ToArray());
		bool unusable = storey.ceilingHeight < MainSystem.userPrefs.unusableAreaThreshold;
		ceilingAreamesh.mesh = unusable ? new Mesh() : ((LowHeadHeightAreaMesh)ceilingAreamesh.areaDependency).CreateMesh();
		unusableAreaMesh.mesh = unusable ? floorAreaMesh.mesh : new Mesh();
		if (unusable || ceilingAreamesh.mesh.triangles.Length > 0)
			floorAreaMesh.mesh = new Mesh();
	}

	/// <summary>
	/// Whether a world point lies inside the room's outline, seen from above.
	/// </summary>
	public bool Contains(Vector3 worldPt)
	{
		Vector3 p = transform.InverseTransformPoint(worldPt);
		bool inside = false;
		for (int i = 0, j = outline.Count - 1; i < outline.Count; j = i++)
		{
			Vector3 a = outline[i], b = outline[j];
			if ((a.z > p.z) != (b.z > p.z) && p.x < (b.x - a.x) * (p.z - a.z) / (b.z - a.z) + a.x)
				inside = !inside;
		}
		return inside;
	}

	/// <summary>
	/// Selects the room in an area group, or, when toggling a room the group holds, deselects
	/// it: its floor and the meshes that its measurement type relates to it, less those of other
	/// groups that rank first. The meshes taken from other groups leave them, unless kept. Meshes
	/// picked for the group on their own stay when the room is deselected.
	/// </summary>
	public void SelectRelatedAreas(AreaGroup group, bool forceSelect, bool toggle, bool keepOverridden)
	{
		RelatedObjectsSelection(group, forceSelect || !(toggle && group.IsContain(floorAreaMesh)), keepOverridden);
		CameraController.self.areaController.recentUpdated.RequestShowHighlight(group);
	}

	void RelatedObjectsSelection(AreaGroup group, bool select, bool keepOverridden)
	{
		RoomGroupSelection selection = RoomGroupSelection.GetResult(group, this);
		RoomRelatedObjects candidates = new RoomRelatedObjects(this);
		candidates.Populate(true);
		foreach (AreaMesh mesh in candidates.all)
		{
			bool related = mesh == floorAreaMesh || selection.IsRelated(mesh);
			if (!related && !selection.excludedIncludeType.Contains(mesh))
				continue;
			if (!select || !related)
			{
				if (!mesh.IsExplicitInGroup(group))
					group.Remove(mesh);
				continue;
			}
			group.Add(mesh, false);
		}
		if (select && !keepOverridden)
		{
			foreach (KeyValuePair<AreaGroup, HashSet<AreaMesh>> overridden in selection.overriden)
			{
				foreach (AreaMesh mesh in overridden.Value)
					overridden.Key.Remove(mesh);
			}
		}
	}

	public bool IsFloorHidden()
	{
		MeshRenderer floor = GetComponent<MeshRenderer>();
		return floor == null || !floor.enabled;
	}

	#region dimensions
	/// <summary>
	/// Where the room's dimension lines last lay well, and where they were last saved.
	/// </summary>
	public bool hasLastKnownGoodPoints;
	public bool hasLastSavedPoints;
	public Vector3 hLineLastKnownGoodPos;
	public Vector3 vLineLastKnownGoodPos;
	public Vector3 hLineLastSavedPos;
	public Vector3 vLineLastSavedPos;

	/// <summary>
	/// A point inside the floor, in world space: the middle of its first triangle.
	/// </summary>
	public Vector3 GetValidStartPtOfDimensions()
	{
		Mesh floor = floorObj.GetComponent<MeshFilter>().mesh;
		Vector3[] v = floor.vertices;
		int[] t = floor.triangles;
		return transform.TransformPoint((v[t[0]] + v[t[1]] + v[t[2]]) / 3f);
	}

	/// <summary>
	/// The points where the line through from along dir meets the nearest wall face on each
	/// side (the outline where no wall stands), the one behind first, and the wall vectors of
	/// those faces (null for the outline).
	/// </summary>
	public void GetDimensionLineEndPoints(out List<Vector3> pts, out List<WallVec> walls, Vector3 from, Vector3 dir)
	{
		pts = new List<Vector3>();
		walls = new List<WallVec>();
		foreach (float sign in new[] { -1f, 1f })
		{
			float best = float.MaxValue;
			WallVec bestWall = null;
			for (Wall w = storey.firstWall; w != null; w = w.nextWall)
			{
				foreach (WallVec side in w.wallVecs)
				{
					float d = RayDistance(from, dir * sign, storey.transform.TransformPoint(side.offsetStartPt), storey.transform.TransformPoint(side.offsetEndPt));
					if (d < best)
					{
						best = d;
						bestWall = side;
					}
				}
			}
			for (int i = 0; i < outline.Count && bestWall == null; i++)
			{
				best = Mathf.Min(best, RayDistance(from, dir * sign, transform.TransformPoint(outline[i]), transform.TransformPoint(outline[Utils.IncMod(i, outline.Count)])));
			}
			pts.Add(from + dir * sign * (best == float.MaxValue ? 0f : best));
			walls.Add(bestWall);
		}
	}

	/// <summary>
	/// How far along the ray, seen from above, it meets the segment; MaxValue when it does not.
	/// </summary>
	static float RayDistance(Vector3 from, Vector3 dir, Vector3 a, Vector3 b)
	{
		Vector2 hit;
		if (!Utils.IsectRays(out hit, Utils.To2D(from), Utils.To2D(dir), Utils.To2D(a), Utils.To2D(b - a), 1e-6f))
			return float.MaxValue;
		Vector3 hit3D = Utils.To3D(hit, from.y);
		float along = Vector3.Dot(hit3D - from, dir);
		float ratio = Utils.Ratio(Utils.To3D(hit, a.y), a, b);
		return along > 1e-4f && ratio >= 0f && ratio <= 1f ? along : float.MaxValue;
	}

	/// <summary>
	/// The point of the line (sampled along it) through which the room is longest across it.
	/// </summary>
	public Vector3 GetLongestPerpendicularIsectPt(List<Vector3> linePts, Vector3 from, Vector3 perpDir)
	{
		const int SAMPLES = 16;
		Vector3 bestPt = from;
		float bestLength = -1f;
		for (int i = 1; i < SAMPLES; i++)
		{
			Vector3 pt = Vector3.Lerp(linePts[0], linePts[1], (float)i / SAMPLES);
			List<Vector3> pts;
			List<WallVec> walls;
			GetDimensionLineEndPoints(out pts, out walls, pt, perpDir);
			float length = (pts[1] - pts[0]).magnitude;
			if (length > bestLength)
			{
				bestLength = length;
				bestPt = pt;
			}
		}
		return bestPt;
	}

	/// <summary>
	/// After the delay, once the room's dimension lines are gone, they fall back to where they
	/// were last saved.
	/// </summary>
	public System.Collections.IEnumerator Remove(float delay)
	{
		yield return new WaitForSeconds(delay);
		if (hasLastSavedPoints)
		{
			hLineLastKnownGoodPos = hLineLastSavedPos;
			vLineLastKnownGoodPos = vLineLastSavedPos;
		}
	}
	#endregion dimensions

	#region file IO
	/// <summary>
	/// Reads one room record within a storey's group, as Wall.Read does. Returns null if no room
	/// results.
	/// </summary>
	public static GameObject Read(ApexFormat io, short ioFlags)
	{
		if (Utils.HasBit(ioFlags, ApexFormat.CREATE_NEW) && io.storey == null)
			Utils.LogError("ArchRoom.Read(): not called within a Token.CurrentStorey group");
		string name;
		int uniqueId;
		GameObject ret = io.ReadObjectHeader(ioFlags, out name, out uniqueId);
		ArchRoom room = null;
		if (Utils.HasBit(ioFlags, ApexFormat.CREATE_NEW) && io.storey != null)
			room = Create(io.storey, name, uniqueId);
		else if (ret != null)
			room = ret.GetComponent<ArchRoom>();
		if (room == null)
			return null;

		room.outline = io.ReadVector3List("outline");
		room.CreateFloor();
		return room.gameObject;
	}

	public void Write(ApexFormat io)
	{
		io.WriteObjectHeader("room", ApexFormat.CREATE_NEW, uniqueId, name);
		io.Write("outline", outline);
	}
	#endregion file IO
}
