using System;

/// <summary>
/// A kind of opening in the catalogue, found by its id.
/// </summary>
[Serializable]
public class ArchOpeningPrototype
{
	public string id;
}
