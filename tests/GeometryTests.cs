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

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected.ToString("f4") + ", got " + actual.ToString("f4"));
	}

	static int[] Triangulate(params Vector2[] pts)
	{
		return new Triangulator(ref pts).Triangulate();
	}

	[Fact]
	public void TriangulatesInEitherWindingAroundReflexCorners()
	{
		Assert.Equal(new[] { 3, 0, 1, 1, 2, 3 }, Triangulate(new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1)));
		Assert.Equal(new[] { 0, 3, 2, 2, 1, 0 }, Triangulate(new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0)));
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 0, 2, 3, 3, 5, 0 },
			Triangulate(new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2)));
	}

	[Fact]
	public void RepeatedPointsAndSpikesAreCleanedWithTheIndexMapKept()
	{
		Vector2[] pts = { new Vector2(0, 0), new Vector2(0, 0), new Vector2(1, 0), new Vector2(3, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1), new Vector2(0, 0) };
		Vector3[] pts3D = pts.Select(p => new Vector3(p.x, 5f, p.y)).ToArray();
		Triangulator triangulator = new Triangulator(ref pts, ref pts3D);
		int[] triangles = triangulator.Triangulate();

		Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) }, pts);
		Assert.Equal(pts.Select(p => new Vector3(p.x, 5f, p.y)), pts3D);
		Assert.Equal(new[] { 0, 2, 5, 6 }, triangulator.mMapNewToOld);
		Assert.Equal(6, triangles.Length);

		Vector2[] point = { new Vector2(2, 2), new Vector2(2, 2), new Vector2(2, 2) };
		Assert.Empty(new Triangulator(ref point).Triangulate());
		Assert.Single(point);
	}

	[Fact]
	public void UntriangulateMergesSharedEdgesIntoOutlines()
	{
		List<List<Vector3>> square = Triangulator.Untriangulate(new List<List<Vector3>>
		{
			new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0) },
			new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) },
			new List<Vector3> { new Vector3(5, 0, 0), new Vector3(6, 0, 0), new Vector3(5, 0, 0) },
			new List<Vector3> { new Vector3(5, 0, 0), new Vector3(6, 0, 0), new Vector3(5, 1, 0), new Vector3(5, 0, 0) },
		});

		Assert.Equal(2, square.Count);
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) }, square[0]);
		Assert.Equal(new[] { new Vector3(5, 0, 0), new Vector3(6, 0, 0), new Vector3(5, 1, 0) }, square[1]);
	}

	[Fact]
	public void WallGraphBuildsItsJunctionsOnStartAndItsCutterFollowsTheCubes()
	{
		WallGraph graph = new GameObject("Graph").AddComponent<WallGraph>();
		Scene.Run("frame");

		Assert.Equal(new[]
		{
			"Degenerate Junction: -fd-fg", "Degenerate Junction: -ba-bc", "ec/ed: Start/End",
			"Check Junction Comparison: -0-45-90", "dc/ec: End/Start", "Matching Lines at: dc - ec",
			"ec/babc: End/Start", "Matching Lines at: ec - babc", "babc/dc: End/Start", "Matching Lines at: babc - dc",
			"Check Junction Comparison: -90-120.96376-180", "fdfg/ed: Start/End", "Matching Lines at: fdfg - ed",
			"ed/dc: End/Start", "Matching Lines at: ed - dc", "dc/fdfg: Start/End", "Matching Lines at: dc - fdfg",
			"ag/fdfg: End/Start", "ag/babc: Start/End", "Total Nodes: 5",
		}, Scene.logs);
		Assert.Equal(new[] { "ec", "ed", "dc", "ag", "fdfg", "babc" }, Private<List<EdgeXZLine>>(graph, "edges").Select(e => e.name));
		List<Vector3> joints = Private<List<Vector3>>(graph, "wallSideJoints");
		Assert.Equal(18, joints.Count);
		Assert.Contains(joints, j => (j - new Vector3(0.95f, 0, 0.95f)).magnitude < 1e-4f);
		Assert.Contains(joints, j => (j - new Vector3(-1.05f, 0, 1.05f)).magnitude < 1e-4f);

		GameObject[] cubes = EngineLoop.Roots().Where(go => go.name == "Cube").ToArray();
		cubes[1].transform.position = new Vector3(0.7f, 0, 0);
		Scene.Run("frame");
		LineBase cutter = Private<LineBase>(graph, "edgeCutter");
		Near(new Vector3(-1, 0, 0), cutter.startPt);
		Near(new Vector3(0.7f, 0, 0), cutter.endPt);
	}

	[Fact]
	public void EdgesSplitAndMergeAndJunctionsMeasureTheirEdges()
	{
		EdgeXZLine x = EdgeXZLine.Create(Vector3.zero, new Vector3(2, 0, 0), "x");
		EdgeXZLine.SplitLine(x, out EdgeXZLine a, out EdgeXZLine b, 0.25f);
		Assert.Equal("x_1", a.name);
		Near(new Vector3(0.5f, 0, 0), a.line.endPt);
		Near(new Vector3(0.5f, 0, 0), b.line.startPt);
		EdgeXZLine merged = EdgeXZLine.MergeLine(a, b);
		Assert.Equal("x_1x_2", merged.name);
		Near(Vector3.zero, merged.line.startPt);
		Near(new Vector3(2, 0, 0), merged.line.endPt);

		NodeLineJunction junction = new NodeLineJunction { position = new Vector3(0.5f, 0, 0) };
		EdgeXZLine up = EdgeXZLine.Create(new Vector3(0.5f, 0, 0), new Vector3(0.5f, 0, 1), "up");
		junction.AddLines(a, up);
		Assert.Equal(90f, NodeLineJunction.GetAngle(junction, up), 3);
		Assert.Equal(180f, NodeLineJunction.GetAngle(junction, a), 3);
		Assert.False(junction.IsCollinear());
		junction.RemoveLine(up);
		junction.AddLines(a, b);
		Assert.True(junction.IsCollinear());
		Assert.Equal(WhichEnd.End, NodeLineJunction.GetClosestEndWithJunction(new NodeLineJunction { position = new Vector3(1, 0, 0) }, x.line));
		Assert.Equal(WhichEnd.Start, NodeLineJunction.GetClosestEndWithJunction(junction, x.line));

		a.RemoveFromJunctions();
		Assert.Equal(new[] { b }, junction.edges);
	}

	[Fact]
	public void CircularArcRunsFromStartToEndAroundItsCentre()
	{
		CircularArcXZLine arc = new CircularArcXZLine(1f, false) { startPt = Vector3.zero, endPt = new Vector3(2, 0, 0) };
		Near(new Vector3(1, 0, 0), arc.arcCentre);
		Near(Vector3.zero, arc.GetPoint(0f));
		Near(new Vector3(1, 0, 1), arc.GetPoint(0.5f));
		Near(new Vector3(2, 0, 0), arc.GetPoint(1f));
		Near(new Vector3(0, 0, 1), arc.GetNormal(0.5f));

		CircularArcXZLine clockwise = new CircularArcXZLine(1f, true) { startPt = Vector3.zero, endPt = new Vector3(2, 0, 0) };
		Near(new Vector3(0, 0, -1), clockwise.GetNormal(0.5f));
	}
}
