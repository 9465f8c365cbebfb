using System;

/// <summary>
/// A photo of a room in the scene's photo data: a plain photo or a 360 degree one.
/// </summary>
[Serializable]
public class PhotoNode : DataNode
{
	public enum TYPE
	{
		JPG,
		JPG_360
	}

	public TYPE PhotoType;

	public static PhotoNode CreatePhotoNode(string key, TYPE type)
	{
		return new PhotoNode { key = key, PhotoType = type };
	}
}
