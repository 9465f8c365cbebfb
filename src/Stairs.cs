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
		areaMesh.areaDependency = new FootprintAreaMesh(areaMesh, gameObject);
		holeMesh.areaDependency = new FootprintAreaMesh(holeMesh, gameObject);
		areaMesh.areaDependency.Rebuild();
		holeMesh.areaDependency.Rebuild();
	}
}
