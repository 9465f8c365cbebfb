using System;
using System.Collections.Generic;

/// <summary>
/// A node of a tree of data, found by its key among its parent's children.
/// </summary>
[Serializable]
public class DataNode
{
	public string key;

	List<DataNode> children = new List<DataNode>();

	public string[] ChildrenKeys
	{
		get { return children.ConvertAll(c => c.key).ToArray(); }
	}

	public bool HasChild<T>(string key) where T : DataNode
	{
		return FindChild<T>(key) != null;
	}

	/// <summary>
	/// The child with that key when it is a T; null otherwise.
	/// </summary>
	public T FindChild<T>(string key) where T : DataNode
	{
		DataNode child = children.Find(c => c.key == key);
		return child as T;
	}

	/// <summary>
	/// Adds the child, in place of one with the same key.
	/// </summary>
	public void AddChild(DataNode child)
	{
		children.RemoveAll(c => c.key == child.key);
		children.Add(child);
	}
}
