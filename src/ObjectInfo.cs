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

	/// <summary>
	/// The step that a placed object turns by, unless turned freely.
	/// </summary>
	const float SNAP_ANGLE = 15f;

	public void SetAndSnapAngle(float yaw, bool free)
	{
		Vector3 angles = transform.eulerAngles;
		angles.y = free ? yaw : Mathf.Round(yaw / SNAP_ANGLE) * SNAP_ANGLE;
		transform.eulerAngles = angles;
	}

	/// <summary>
	/// The areas that the object changes are to be measured again.
	/// </summary>
	public void OnMoved()
	{
		CameraController.self.areaController.recentUpdated.TryAddPlaceobject(this);
	}

	/// <summary>
	/// Lifts the object out of what holds it while it is being moved; the options of a move
	/// are kept for the objects that use them.
	/// </summary>
	public void PickUp(params bool[] options)
	{
		transform.SetParent(null, true);
	}

	public void PutDown(GameObject parent, params bool[] options)
	{
		transform.SetParent(parent.transform, true);
	}
}
