using UnityEngine;

/// <summary>
/// The objects that the Place Objects panel offers, each by its catalogue path.
/// </summary>
public class Catalogue : ScriptableObject
{
	public string[] paths = new string[0];
	/// <summary>
	/// The width and height of each door and window of paths, in their order there, where they
	/// come first.
	/// </summary>
	public Vector2[] sizes = new Vector2[0];
}
