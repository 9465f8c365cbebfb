using UnityEngine;

/// <summary>
/// The application's central controller, a component of Main.
/// </summary>
public class CameraController : MonoBehaviour
{
	public static CameraController self;

	/// <summary>
	/// How much Triangulator logs, for polygons of at least minPolygonSizeToLogTriangulation points.
	/// </summary>
	public ApexDebugLevel logTriangulation;
	public int minPolygonSizeToLogTriangulation;

	void Awake()
	{
		self = this;
	}
}
