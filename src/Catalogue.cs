using UnityEngine;

/// <summary>
/// The objects that the Place Objects panel offers, each by its catalogue path.
/// </summary>
public class Catalogue : ScriptableObject
{
	public string[] paths = new string[0];
}
