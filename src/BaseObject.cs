using UnityEngine;
using Walkthrough2D;

/// <summary>
/// An object of the building: it has an id in the project file, belongs to a storey, and is an
/// element of the scene for the scene trackers.
/// </summary>
public abstract class BaseObject : MonoBehaviour
{
	public const float eps = 0.0001f;

	public int uniqueId;
	public Storey storey;
	public SceneElement element;

	protected void Awake()
	{
		element = new SceneElement(this);
	}

	protected void OnDestroy()
	{
		SceneTrackers.OnDestroyed(element);
	}

	public string description
	{
		get { return GetType().Name + " " + name + " (" + uniqueId + ")"; }
	}
}
