using System.Collections.Generic;
using UnityEngine;
using Walkthrough2D.AreaModule;

/// <summary>
/// A level of the building. Storeys form a list from the lowest up through nextAbove; the walls of
/// a storey form a list from firstWall through Wall.nextWall.
/// </summary>
public class Storey : MonoBehaviour
{
	public static Storey lowest;

	/// <summary>
	/// The storey's id in the project file.
	/// </summary>
	public int uniqueId;
	public Storey nextAbove;
	public Wall firstWall;
	public float elevation;
	public float ceilingHeight = 2.4f;
	/// <summary>
	/// Where the preview places the storey's plan; zero lets the preview place it.
	/// </summary>
	public Vector3 storey2Dposition;

	/// <summary>
	/// How the storey's net internal, gross internal and gross external areas are measured: the
	/// floors of the rooms, less their low-head and unusable parts; with the internal walls and
	/// openings; and with the external walls too.
	/// </summary>
	static readonly Walkthrough2D.AreaModule.MeasurementType NIA = new Walkthrough2D.AreaModule.MeasurementType { name = "NIA", lowHeadHeight = Inclusion.EXCLUDE, columns = Inclusion.EXCLUDE_UNUSABLE, includedWalls = Inclusion.EXCLUDE, includedDoors = Inclusion.EXCLUDE, includedWindow = Inclusion.EXCLUDE };
	static readonly Walkthrough2D.AreaModule.MeasurementType GIA = new Walkthrough2D.AreaModule.MeasurementType { name = "GIA", lowHeadHeight = Inclusion.EXCLUDE, columns = Inclusion.EXCLUDE_UNUSABLE, includedWalls = Inclusion.INCLUDE, includedDoors = Inclusion.INCLUDE, includedWindow = Inclusion.INCLUDE };
	static readonly Walkthrough2D.AreaModule.MeasurementType GEA = new Walkthrough2D.AreaModule.MeasurementType { name = "GEA", lowHeadHeight = Inclusion.EXCLUDE, columns = Inclusion.EXCLUDE_UNUSABLE, perimeterWalls = SideType.OUTSIDE, perimeterDoors = SideType.OUTSIDE, perimeterWindows = SideType.OUTSIDE, includedWalls = Inclusion.INCLUDE, includedDoors = Inclusion.INCLUDE, includedWindow = Inclusion.INCLUDE };

	public static Storey Create(string name, Transform building, float elevation)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(building, false);
		go.transform.localPosition = new Vector3(0f, elevation, 0f);
		Storey storey = go.AddComponent<Storey>();
		storey.elevation = elevation;
		return storey;
	}

	/// <summary>
	/// Links the storeys from the lowest up, in order of elevation.
	/// </summary>
	public static void Link(List<Storey> storeys)
	{
		storeys.Sort((a, b) => a.elevation.CompareTo(b.elevation));
		lowest = storeys.Count > 0 ? storeys[0] : null;
		for (int i = 0; i < storeys.Count; i++)
		{
			storeys[i].nextAbove = i + 1 < storeys.Count ? storeys[i + 1] : null;
		}
	}

	/// <summary>
	/// The initials of the storey's name, such as "GF" for "Ground floor".
	/// </summary>
	public string ShortName()
	{
		string initials = "";
		foreach (string word in name.Split(' '))
		{
			if (word.Length > 0)
				initials += char.ToUpperInvariant(word[0]);
		}
		return initials;
	}

	/// <summary>
	/// Whether the storey has no walls.
	/// </summary>
	public bool IsEmpty()
	{
		return firstWall == null;
	}

	public float GetNIA()
	{
		return GetArea(NIA);
	}

	public float GetGIA()
	{
		return GetArea(GIA);
	}

	public float GetGEA()
	{
		return GetArea(GEA);
	}

	/// <summary>
	/// The area, in square metres, of the storey's rooms taken together under the measurement.
	/// </summary>
	float GetArea(Walkthrough2D.AreaModule.MeasurementType measure)
	{
		AreaGroup group = new AreaGroup(new AreaType { areaName = measure.name, measurementType = measure });
		ArchRoom[] rooms = GetComponentsInChildren<ArchRoom>();
		foreach (ArchRoom room in rooms)
		{
			group.Add(room.floorAreaMesh, false);
		}
		foreach (ArchRoom room in rooms)
		{
			room.SelectRelatedAreas(group, true, false, true);
		}
		float area = group.totalArea;
		foreach (AreaMesh mesh in group.allMeshes)
		{
			group.Remove(mesh);
		}
		return area;
	}

	public float GetElevation()
	{
		return elevation;
	}

	public void AddWall(Wall wall)
	{
		if (firstWall == null)
		{
			firstWall = wall;
			return;
		}
		Wall last = firstWall;
		while (last.nextWall != null)
		{
			last = last.nextWall;
		}
		last.nextWall = wall;
	}

	/// <summary>
	/// The ceiling is as high as the highest wall that reaches it; with none, it stays where it
	/// is. When update is set, the result becomes the storey's ceilingHeight.
	/// </summary>
	public float CalcCeilingHeight(bool update)
	{
		float height = 0f;
		for (Wall w = firstWall; w != null; w = w.nextWall)
		{
			if (w.reachesCeiling && w.internalHeight > height)
			{
				height = w.internalHeight;
			}
		}
		if (height <= 0f)
		{
			height = ceilingHeight;
		}
		if (update)
		{
			ceilingHeight = height;
		}
		return height;
	}

	/// <summary>
	/// Takes the new ceiling height; walls that reach the ceiling by themselves follow it, and
	/// the rooms' floors are parted under it again.
	/// </summary>
	public void OnCeilingHeightChanged()
	{
		CalcCeilingHeight(true);
		foreach (ArchRoom room in GetComponentsInChildren<ArchRoom>(true))
			room.CreateFloor();
		for (Wall w = firstWall; w != null; w = w.nextWall)
		{
			if (w.autoReachCeiling && !w.isHeightLocked)
			{
				w.SetInternalHeight(ceilingHeight, true, false);
				w.reachesCeiling = true;
			}
		}
	}

	/// <summary>
	/// The walls rebuild what shows their heights at the end of the frame.
	/// </summary>
	public void RequestUpdateObjectHeights()
	{
		for (Wall w = firstWall; w != null; w = w.nextWall)
		{
			w.RequestHeightUpdate();
		}
	}

	#region file IO
	/// <summary>
	/// Reads one storey record, as Wall.Read does; the group of its walls and rooms follows it.
	/// Returns null if no storey results.
	/// </summary>
	public static GameObject Read(ApexFormat io, short ioFlags, Transform building)
	{
		string name;
		int uniqueId;
		GameObject ret = io.ReadObjectHeader(ioFlags, out name, out uniqueId);
		Storey storey = Utils.HasBit(ioFlags, ApexFormat.CREATE_NEW) ? Create(name, building, 0f) : ret == null ? null : ret.GetComponent<Storey>();
		if (storey == null)
			return null;
		storey.uniqueId = uniqueId;
		storey.elevation = io.ReadFloat("elevation");
		storey.transform.localPosition = new Vector3(0f, storey.elevation, 0f);
		return storey.gameObject;
	}

	public void Write(ApexFormat io)
	{
		io.WriteObjectHeader("storey", ApexFormat.CREATE_NEW, uniqueId, name);
		io.Write("elevation", elevation);
		io.BeginGroup(ApexFormat.Token.CurrentStorey);
		for (Wall w = firstWall; w != null; w = w.nextWall)
		{
			w.Write(io);
		}
		foreach (ArchRoom room in GetComponentsInChildren<ArchRoom>(true))
		{
			room.Write(io);
		}
		io.EndGroup();
	}
	#endregion file IO
}
