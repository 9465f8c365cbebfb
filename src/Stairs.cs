using UnityEngine;
using Walkthrough2D.AreaModule;

/// <summary>
/// A staircase placed in the building: the floor it stands on, and the hole it makes in the
/// floor above.
/// </summary>
public class Stairs : MonoBehaviour
{
	public AreaMesh areaMesh = new AreaMesh();
	public AreaMesh holeMesh = new AreaMesh();

	void Start()
	{
		areaMesh.SetOutline(Footprint.Of(gameObject));
		holeMesh.SetOutline(Footprint.Of(gameObject));
	}
}
