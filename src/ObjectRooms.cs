/*
 * Lists the rooms of a placed object's storey whose outline contains the object's position. Only
 * rooms under that storey are tested.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rooms a placed object stands in.
/// </summary>
public class ObjectRooms
{
	readonly ObjectInfo info;

	public ObjectRooms(ObjectInfo info)
	{
		this.info = info;
	}

	public IEnumerable<ArchRoom> FindRooms()
	{
		List<ArchRoom> rooms = new List<ArchRoom>();
		Storey storey = CameraController.self.GetStorey(info.gameObject);
		// An object outside any storey yields an empty list, not null.
		if (storey == null)
			return rooms;
		foreach (ArchRoom room in storey.GetComponentsInChildren<ArchRoom>())
		{
			if (room.Contains(info.transform.position))
				rooms.Add(room);
		}
		return rooms;
	}
}
