using UnityEngine;

/// <summary>
/// An object of the building: it has an id in the project file and belongs to a storey.
/// </summary>
public abstract class BaseObject : MonoBehaviour
{
	public const float eps = 0.0001f;

	public int uniqueId;
	public Storey storey;

	public string description
	{
		get { return GetType().Name + " " + name + " (" + uniqueId + ")"; }
	}
}
