using UnityEngine;
using Walkthrough2D.AreaModule;

/// <summary>
/// A column placed in the building; the floor it stands on is its area.
/// </summary>
public class Column : MonoBehaviour
{
	public AreaMesh areaMesh = new AreaMesh();

	void Start()
	{
		areaMesh.areaDependency = new FootprintAreaMesh(areaMesh, gameObject);
		areaMesh.areaDependency.Rebuild();
	}
}
