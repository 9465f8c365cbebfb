using System.Collections.Generic;
using UnityEngine;
using Walkthrough2D;

/// <summary>
/// A room of a storey. It sits on its floor object, whose mesh is the room's outline (points in
/// storey space, in order around the room) cut into triangles.
/// </summary>
public class ArchRoom : BaseObject
{
	public List<Vector3> outline = new List<Vector3>();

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
	}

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
