using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GeometryTests
{
	public GeometryTests()
	{
		Scene.Start();
	}

	static T Private<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	[Fact]
	public void WallGraphProbe()
	{
		GameObject go = new GameObject("Graph");
		WallGraph graph = go.AddComponent<WallGraph>();
		Scene.Run("frame");
		foreach (string l in Scene.logs) System.Console.WriteLine(l);
		foreach (Vector3 v in Private<List<Vector3>>(graph, "wallSideJoints")) System.Console.WriteLine(v.ToString("f3"));
		foreach (EdgeXZLine e in Private<List<EdgeXZLine>>(graph, "edges")) System.Console.WriteLine(e.name + " " + e.line.startPt + e.line.endPt);
		foreach (NodeLineJunction n in Private<List<NodeLineJunction>>(graph, "nodes")) System.Console.WriteLine(n.position);
	}
}
