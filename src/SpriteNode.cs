using System;
using UnityEngine;

/// <summary>
/// A downloaded photo, kept under the photo's node.
/// </summary>
[Serializable]
public class SpriteNode : DataNode
{
	[NonSerialized]
	public Sprite sprite;

	public static SpriteNode CreateSpriteNode(string key, Sprite sprite)
	{
		return new SpriteNode { key = key, sprite = sprite };
	}
}
