using UnityEngine;

/// <summary>
/// Marks a placed object of the building: what it is (a column, stairs) and the rooms it stands
/// in.
/// </summary>
public class ObjectInfo : MonoBehaviour
{
	public ObjectRooms relatedRoom
	{
		get { return new ObjectRooms(this); }
	}

	public Column GetColumn()
	{
		return GetComponentInChildren<Column>();
	}

	public Stairs GetStairs()
	{
		return GetComponentInChildren<Stairs>();
	}
}
