using UnityEngine;

/// <summary>
/// An object of the catalogue placed in the building: stairs, or any other object, standing on
/// its storey's floor. It is saved with the scene by its catalogue path.
/// </summary>
public class PlacedObject : MonoBehaviour
{
	public string path;

	/// <summary>
	/// The object of the path. Stairs are a flight under the object, as the sketch picks them.
	/// </summary>
	public static PlacedObject Create(string path, Transform parent)
	{
		GameObject root = new GameObject(System.IO.Path.GetFileName(path), typeof(ObjectInfo));
		root.transform.SetParent(parent, false);
		PlacedObject placed = root.AddComponent<PlacedObject>();
		placed.path = path;
		if (path.ToLower().Contains("stairs"))
		{
			GameObject flight = new GameObject("Flight");
			flight.transform.SetParent(root.transform, false);
			GameObject stairs = new GameObject("Stairs", typeof(Stairs), typeof(BoxCollider));
			stairs.transform.SetParent(flight.transform, false);
			stairs.GetComponent<BoxCollider>().size = new Vector3(1f, 2.4f, 2f);
		}
		else
		{
			root.AddComponent<BoxCollider>();
		}
		return placed;
	}

	/// <summary>
	/// Puts the object on its storey's floor under the world point.
	/// </summary>
	public void PlaceAt(Vector3 worldPoint)
	{
		transform.position = new Vector3(worldPoint.x, transform.parent.position.y, worldPoint.z);
	}
}
