/*
 * Runs the geometry, wall-graph, building-file, wall, door, light and dimension code of the scene
 * through xUnit facts. Each fact starts from the fresh scene that the constructor sets up. Private
 * fields and one private method of WallGraph are reached by reflection. Describe turns a whole
 * building into text, so that a save followed by a load can be compared as two strings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GeometryTests
{
	/// <summary>
	/// xUnit builds a new instance of the class for every fact, so Scene.Start runs before each one
	/// and every fact begins with its own scene.
	/// </summary>
	public GeometryTests()
	{
		Scene.Start();
	}

	/// <summary>
	/// Reads a non-public instance field by name. If no such field exists, GetField returns null
	/// and the GetValue call throws, so a renamed field fails the fact at once.
	/// </summary>
	static T Private<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	/// <summary>
	/// Compares two vectors by distance with a tolerance of 1e-4. The message prints both vectors
	/// to four decimals, so a failure shows the actual numbers.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected.ToString("f4") + ", got " + actual.ToString("f4"));
	}

	/// <summary>
	/// Triangulator takes the points by ref and may replace the caller's array with a cleaned one.
	/// This helper hides that, because the array here is its own params array.
	/// </summary>
	static int[] Triangulate(params Vector2[] pts)
	{
		return new Triangulator(ref pts).Triangulate();
	}

	[Fact]
	public void TriangulatesInEitherWindingAroundReflexCorners()
	{
		// The unit square listed counter-clockwise in XY gives two triangles, 3-0-1 and 1-2-3. The
		// same square listed in the other winding gives 0-3-2 and 2-1-0, so each result keeps the
		// winding of its input.
		Assert.Equal(new[] { 3, 0, 1, 1, 2, 3 }, Triangulate(new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1)));
		Assert.Equal(new[] { 0, 3, 2, 2, 1, 0 }, Triangulate(new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0)));
		// An L shape of six points has its reflex corner at index 3, (1,1). The expected four
		// triangles are 0-1-2, 3-4-5, 0-2-3 and 3-5-0, and none of them spans across that corner.
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 0, 2, 3, 3, 5, 0 },
			Triangulate(new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2)));
	}

	[Fact]
	public void RepeatedPointsAndSpikesAreCleanedWithTheIndexMapKept()
	{
		// Eight points that reduce to the unit square: index 1 repeats index 0, indices 3 and 4
		// make a spike out to (3,0) and back to (1,0), and index 7 closes the loop onto index 0.
		Vector2[] pts = { new Vector2(0, 0), new Vector2(0, 0), new Vector2(1, 0), new Vector2(3, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1), new Vector2(0, 0) };
		Vector3[] pts3D = pts.Select(p => new Vector3(p.x, 5f, p.y)).ToArray();
		// With the 3D overload, the 3D array is trimmed in step with the 2D array. The test checks
		// that it still holds each kept point raised to y = 5.
		Triangulator triangulator = new Triangulator(ref pts, ref pts3D);
		int[] triangles = triangulator.Triangulate();

		Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) }, pts);
		Assert.Equal(pts.Select(p => new Vector3(p.x, 5f, p.y)), pts3D);
		// mMapNewToOld gives, for each kept point, its index in the input. (0,0) comes from 0,
		// (1,0) from 2, (1,1) from 5 and (0,1) from 6, so the duplicates and the spike points 1,
		// 3, 4 and 7 are gone.
		Assert.Equal(new[] { 0, 2, 5, 6 }, triangulator.mMapNewToOld);
		Assert.Equal(6, triangles.Length);

		// Three equal points collapse to one. That leaves nothing to triangulate, so the result is
		// empty and the caller's array shrinks to a single point.
		Vector2[] point = { new Vector2(2, 2), new Vector2(2, 2), new Vector2(2, 2) };
		Assert.Empty(new Triangulator(ref point).Triangulate());
		Assert.Single(point);
	}

	[Fact]
	public void UntriangulateMergesSharedEdgesIntoOutlines()
	{
		// The first two triangles share the diagonal (0,0)-(1,1) and merge into one square
		// outline. The third list doubles back on itself, and the fourth ends on its own first
		// point. The expected result has only two outlines, and the second is the triangle without
		// its repeated closing point.
		List<List<Vector3>> outlines = Triangulator.Untriangulate(new List<List<Vector3>>
		{
			new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0) },
			new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) },
			new List<Vector3> { new Vector3(5, 0, 0), new Vector3(6, 0, 0), new Vector3(5, 0, 0) },
			new List<Vector3> { new Vector3(5, 0, 0), new Vector3(6, 0, 0), new Vector3(5, 1, 0), new Vector3(5, 0, 0) },
		});

		Assert.Equal(2, outlines.Count);
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) }, outlines[0]);
		Assert.Equal(new[] { new Vector3(5, 0, 0), new Vector3(6, 0, 0), new Vector3(5, 1, 0) }, outlines[1]);
	}

	[Fact]
	public void WallGraphBuildsItsJunctionsOnStartAndItsCutterFollowsTheCubes()
	{
		// One frame runs before the graph exists, and the logs are cleared after it. The expected
		// list therefore holds only what the WallGraph logs during its own first frame.
		Scene.Run("frame");
		Scene.logs.Clear();
		WallGraph graph = new GameObject("Graph").AddComponent<WallGraph>();
		Scene.Run("frame");

		// The exact log order is part of the expectation: two degenerate junctions first, then
		// each end pairing and line match, and the count of five nodes last. Any change in the
		// order in which edges or junctions are visited changes this list.
		Assert.Equal(new[]
		{
			"Degenerate Junction: -fd-fg", "Degenerate Junction: -ba-bc", "ec/ed: Start/End",
			"Check Junction Comparison: -0-45-90", "dc/ec: End/Start", "Matching Lines at: dc - ec",
			"ec/babc: End/Start", "Matching Lines at: ec - babc", "babc/dc: End/Start", "Matching Lines at: babc - dc",
			"Check Junction Comparison: -90-120.96376-180", "fdfg/ed: Start/End", "Matching Lines at: fdfg - ed",
			"ed/dc: End/Start", "Matching Lines at: ed - dc", "dc/fdfg: Start/End", "Matching Lines at: dc - fdfg",
			"ag/fdfg: End/Start", "ag/babc: Start/End", "Total Nodes: 5",
		}, Scene.logs);
		// The edge order after the first frame includes the merged edges fdfg and babc, whose
		// names are the joined names of their parts.
		Assert.Equal(new[] { "ec", "ed", "dc", "ag", "fdfg", "babc" }, Private<List<EdgeXZLine>>(graph, "edges").Select(e => e.name));
		List<Vector3> joints = Private<List<Vector3>>(graph, "wallSideJoints");
		Assert.Equal(18, joints.Count);
		Assert.Contains(joints, j => (j - new Vector3(0.95f, 0, 0.95f)).magnitude < 1e-4f);
		Assert.Contains(joints, j => (j - new Vector3(-1.05f, 0, 1.05f)).magnitude < 1e-4f);

		// Moving the second "Cube" root and running a frame should carry the edgeCutter's end
		// point with it, while its start stays at (-1,0,0).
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
		// Splitting at 0.25 along a line of length 2 puts the cut at (0.5,0,0). The halves are
		// named x_1 and x_2, and merging them joins the names and restores the ends 0 and 2.
		EdgeXZLine x = EdgeXZLine.Create(Vector3.zero, new Vector3(2, 0, 0), "x");
		EdgeXZLine.SplitLine(x, out EdgeXZLine a, out EdgeXZLine b, 0.25f);
		Assert.Equal("x_1", a.name);
		Near(new Vector3(0.5f, 0, 0), a.line.endPt);
		Near(new Vector3(0.5f, 0, 0), b.line.startPt);
		EdgeXZLine merged = EdgeXZLine.MergeLine(a, b);
		Assert.Equal("x_1x_2", merged.name);
		Near(Vector3.zero, merged.line.startPt);
		Near(new Vector3(2, 0, 0), merged.line.endPt);

		// Angles are measured at the junction towards the far end of each line. "up" leaves
		// (0.5,0,0) towards +Z and reads 90. Line a runs from the origin into the junction, so
		// from the junction it points to -X and reads 180.
		NodeLineJunction junction = new NodeLineJunction { position = new Vector3(0.5f, 0, 0) };
		EdgeXZLine up = EdgeXZLine.Create(new Vector3(0.5f, 0, 0), new Vector3(0.5f, 0, 1), "up");
		junction.AddLines(a, up);
		Assert.Equal(90f, NodeLineJunction.GetAngle(junction, up), 3);
		Assert.Equal(180f, NodeLineJunction.GetAngle(junction, a), 3);
		// One line at 90 and one at 180 are not collinear. After swapping "up" for b, the lines
		// run straight through the junction both ways, so they are collinear.
		Assert.False(junction.IsCollinear());
		junction.RemoveLine(up);
		junction.AddLines(a, b);
		Assert.True(junction.IsCollinear());
		// A junction at (1,0,0) is exactly 1 from both ends of x, and the expected answer is End,
		// so a tie goes to End. A junction at (0.5,0,0) is 0.5 from the start and 1.5 from the
		// end, so it gets Start.
		Assert.Equal(WhichEnd.End, NodeLineJunction.GetClosestEndWithJunction(new NodeLineJunction { position = new Vector3(1, 0, 0) }, x.line));
		Assert.Equal(WhichEnd.Start, NodeLineJunction.GetClosestEndWithJunction(junction, x.line));

		// RemoveFromJunctions takes a out of the junction's edge list and leaves only b.
		a.RemoveFromJunctions();
		Assert.Equal(new[] { b }, junction.edges);
	}

	[Fact]
	public void CircularArcRunsFromStartToEndAroundItsCentre()
	{
		// With ends 0 and (2,0,0) and a value of 1, the centre sits at the chord midpoint (1,0,0)
		// and the arc is a half circle. Its midpoint (1,0,1) lies on +Z, and the normal there
		// points outward from the centre, along +Z.
		CircularArcXZLine arc = new CircularArcXZLine(1f, false) { startPt = Vector3.zero, endPt = new Vector3(2, 0, 0) };
		Near(new Vector3(1, 0, 0), arc.arcCentre);
		Near(Vector3.zero, arc.GetPoint(0f));
		Near(new Vector3(1, 0, 1), arc.GetPoint(0.5f));
		Near(new Vector3(2, 0, 0), arc.GetPoint(1f));
		Near(new Vector3(0, 0, 1), arc.GetNormal(0.5f));

		// The clockwise flag puts the arc on the other side of the chord, so the normal at its
		// middle turns to -Z.
		CircularArcXZLine clockwise = new CircularArcXZLine(1f, true) { startPt = Vector3.zero, endPt = new Vector3(2, 0, 0) };
		Near(new Vector3(0, 0, -1), clockwise.GetNormal(0.5f));

		// The centre at (-1.8, 0, 2.4): the ends lie either side of +X from it.
		CircularArcXZLine across = new CircularArcXZLine(3f, false) { startPt = Vector3.zero, endPt = new Vector3(0, 0, 4.8f) };
		Near(new Vector3(1.2f, 0, 2.4f), across.GetPoint(0.5f));
		Near(new Vector3(0.6f, 0, -0.8f), across.GetNormal(0f));
	}

	/// <summary>
	/// Fills the private edge list and then calls GenerateGraphData directly, so the graph is built
	/// without running a frame.
	/// </summary>
	static WallGraph Graph(params EdgeXZLine[] lines)
	{
		WallGraph graph = new GameObject("Graph").AddComponent<WallGraph>();
		Private<List<EdgeXZLine>>(graph, "edges").AddRange(lines);
		typeof(WallGraph).GetMethod("GenerateGraphData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(graph, null);
		return graph;
	}

	[Fact]
	public void AWallGraphMergesARunOfStraightEdgesAndJoinsATJunction()
	{
		// Three collinear edges, end to end from 0 to 3, are expected to merge into a single edge
		// that spans the full run.
		WallGraph run = Graph(EdgeXZLine.Create(Vector3.zero, Vector3.right, "a"), EdgeXZLine.Create(Vector3.right, new Vector3(2, 0, 0), "b"),
			EdgeXZLine.Create(new Vector3(2, 0, 0), new Vector3(3, 0, 0), "c"));
		EdgeXZLine merged = Assert.Single(Private<List<EdgeXZLine>>(run, "edges"));
		Near(Vector3.zero, merged.line.startPt);
		Near(new Vector3(3, 0, 0), merged.line.endPt);

		// Three edges meet at the origin, going west, east and north, to form a T. The expected
		// six side joints include one at (0,0,-0.05), on the south side of the straight run.
		WallGraph t = Graph(EdgeXZLine.Create(Vector3.zero, -Vector3.right, "w"), EdgeXZLine.Create(Vector3.zero, Vector3.right, "e"),
			EdgeXZLine.Create(Vector3.zero, Vector3.forward, "n"));
		List<Vector3> joints = Private<List<Vector3>>(t, "wallSideJoints");
		Assert.Equal(6, joints.Count);
		Assert.Contains(joints, j => (j - new Vector3(0, 0, -0.05f)).magnitude < 1e-4f);
	}

	/// <summary>
	/// Follows the storey's firstWall/nextWall chain in link order, which is the order the checks
	/// below rely on.
	/// </summary>
	static List<Wall> Walls(Storey storey)
	{
		List<Wall> walls = new List<Wall>();
		for (Wall w = storey.firstWall; w != null; w = w.nextWall)
			walls.Add(w);
		return walls;
	}

	/// <summary>
	/// The building as text: storeys, walls with their fields and line, openings, rooms.
	/// </summary>
	static string Describe()
	{
		// Walks the storeys from the lowest upward. For each wall it prints its fields, with the
		// arc height fixed to three decimals, then its openings. The storey's rooms and their
		// outlines come last.
		string text = "";
		for (Storey s = Storey.lowest; s != null; s = s.nextAbove)
		{
			text += s.name + " " + s.elevation + "\n";
			foreach (Wall w in Walls(s))
			{
				// The other numbers use the default ToString, so two descriptions compare equal
				// only when the float values print exactly the same.
				text += string.Join(" ", w.name, w.startHeight, w.endHeight, w.thickness, w.isThicknessLocked, w.isHeightLocked, w.autoReachCeiling,
					w.reachesCeiling, w.GetArcHeight().ToString("f3"), string.Join(",", w.materialRefs), w.offsetStartPt, w.offsetEndPt) + "\n";
				foreach (Opening o in w.openings)
					text += string.Join(" ", o.name, o.isDoor, o.startDist, o.endDist, o.bottom, o.top, o.GetComponent<Door>()?.type) + "\n";
			}
			foreach (ArchRoom r in s.GetComponentsInChildren<ArchRoom>())
				text += r.name + " " + string.Join(",", r.outline) + "\n";
		}
		return text;
	}

	[Fact]
	public void OpensAProjectFileWithItsStoreysWallsOpeningsAndRooms()
	{
		// Files.House holds two storeys. The ground floor has a straight South wall with a door
		// and a window, plus a Corridor wall. The first floor has a curved bay wall.
		Assert.True(Scene.Open("house", Files.House));

		Storey ground = CameraController.self.currentStorey;
		Assert.Equal("Ground floor", ground.name);
		Assert.Equal("First floor", ground.nextAbove.name);
		// The first floor sits at the ground floor's ceiling height of 2.7.
		Assert.Equal(2.7f, ground.nextAbove.transform.position.y, 4);
		Assert.Equal(2.7f, ground.ceilingHeight, 4);
		List<Wall> walls = Walls(ground);
		Assert.Equal(new[] { "South", "Corridor" }, walls.Select(w => w.name));
		Wall south = walls[0];
		Assert.Equal(0.1f, south.thickness, 4);
		Assert.True(south.isHeightLocked);
		// The South wall's curve is defined by arc height, yet its length is 4, the length of a
		// straight wall.
		Assert.Equal(DefineCurveUsing.ArcHeight, south.wallVecs[0].curveMethod);
		Assert.Equal(new[] { "Plaster" }, south.materialRefs);
		Assert.Equal(4f, south.length, 4);

		Opening door = south.openings[0], window = south.openings[1];
		Assert.Equal(Door.Type.Single, door.GetComponent<Door>().type);
		Assert.Single(door.GetComponentsInChildren<Panel>());
		Assert.Equal("Window", window.tag);
		Near(new Vector3(2.5f, 0.9f, 0f), window.transform.position);
		// Six triangle indices means the room floor is two triangles.
		Assert.Equal(6, ground.GetComponentInChildren<ArchRoom>().floorObj.GetComponent<MeshFilter>().mesh.triangles.Length);

		Wall bay = ground.nextAbove.firstWall;
		Assert.True(bay.IsCurved());
		// The bay wall has the same centre as the old file's round wall below, (2,0,-1.5). Its
		// midpoint (2,0,1) lies 2.5 from that centre, which is its radius.
		Near(new Vector3(2f, 0f, -1.5f), bay.arcCentre);
		Near(new Vector3(2f, 0f, 1f), bay.PointAt(bay.length / 2f));
	}

	[Fact]
	public void ADoorOutOfItsWallSetsUpItsPanelWithAWarning()
	{
		Assert.True(Scene.Open("house", Files.House));
		Door door = CameraController.self.currentStorey.firstWall.openings[0].GetComponent<Door>();
		// Cutting the opening off from its wall makes SetPanelInfo take its missing-wall path,
		// which logs a warning.
		door.opening.wall = null;
		door.GetComponentInChildren<Panel>().SetPanelInfo(door);
		Assert.Contains(Scene.logs, l => l.Contains("can't find parent wall for"));
	}

	[Fact]
	public void OldFilesGiveTheCurveByItsCentreAndAWallsFlagsCanSkipItsOpenings()
	{
		Assert.True(Scene.Open("old", Files.Old));

		Wall round = CameraController.self.currentStorey.firstWall;
		// Old files give the curve by centre and radius. A radius of 2.5 with its centre 1.5 below
		// the chord gives a half chord of 2 and an arc height of 2.5 − 1.5 = 1. The half angle is
		// asin(2/2.5) = asin(0.8), so the length is 2.5 × 2 × asin(0.8).
		Assert.Equal(DefineCurveUsing.Radius, round.wallVecs[0].curveMethod);
		Near(new Vector3(2f, 0f, -1.5f), round.arcCentre);
		Assert.Equal(1f, round.GetArcHeight(), 4);
		Assert.Equal(2.5f * 2f * Mathf.Asin(0.8f), round.length, 3);
		// In this file the wall is not height-locked and has no openings.
		Assert.False(round.isHeightLocked);
		Assert.Empty(round.openings);
	}

	[Fact]
	public void AFileWithABadRecordIsLoggedAndLeavesTheSceneAsItWas()
	{
		Assert.True(Scene.Open("house", Files.House));
		Transform building = CameraController.self.building;

		// A non-numeric thickness and a wall record outside its CurrentStorey group each make Open
		// return false and log an error. Both are opened after a good file.
		Assert.False(Scene.Open("bad", Files.House.Replace("thickness 0.2", "thickness thick")));
		Assert.Contains(Scene.logs, l => l.StartsWith("Error: Unable to open") && l.Contains("thickness is not a number: thick"));
		Assert.False(Scene.Open("outside", Files.House.Replace("group CurrentStorey\nwall", "wall")));
		Assert.Contains("Error: Wall.Read(): not called within a Token.CurrentStorey group", Scene.logs);

		// After both failures the building transform, the current storey and the single Building
		// root are unchanged, so a failed open leaves the scene loaded before it in place.
		Assert.Equal(building, CameraController.self.building);
		Assert.Equal("Ground floor", CameraController.self.currentStorey.name);
		Assert.Single(EngineLoop.Roots(), r => r.name == "Building");
	}

	[Fact]
	public void ASavedBuildingOpensAgainTheSame()
	{
		Assert.True(Scene.Open("house", Files.House));
		// The building is captured as text before saving and compared with the reloaded one. Any
		// field that Describe prints and the save does not keep shows up as a difference.
		string before = Describe();

		string path = CameraController.self.saveSceneController.SaveScene("copy");
		Assert.True(CameraController.self.loadSceneController.LoadScene(path));

		// Loading the saved file also renames the scene to the save name.
		Assert.Equal("copy", CameraController.self.sceneName);
		Assert.Equal(before, Describe());
	}

	[Fact]
	public void ANewOpeningIsFittedBetweenItsNeighboursAndTheWallEnds()
	{
		Assert.True(Scene.Open("house", Files.House));
		List<Wall> walls = Walls(CameraController.self.currentStorey);
		Wall south = walls[0], corridor = walls[1];

		// Creates a 0.9-wide opening, top 2.1, centred on x in the wall's first side. It checks
		// whether a fit was found, then takes the opening off the wall again so the next call
		// starts from the same wall.
		Opening Fit(Wall wall, float x, bool fits)
		{
			Opening opening = Opening.Create(wall, "New", 99, true);
			opening.startDist = 0f;
			opening.endDist = 0.9f;
			opening.top = 2.1f;
			Assert.Equal(fits, wall.ShrinkOpeningToBestFit(ref opening, new Vector2(x, 1.05f), wall.firstSide));
			wall.openings.Remove(opening);
			return opening;
		}

		// On the Corridor wall at x = 2 there is room for the full width, so the opening spans 2 ±
		// 0.45, from 1.55 to 2.45.
		Opening free = Fit(corridor, 2f, true);
		Assert.Equal(1.55f, free.startDist, 4);
		Assert.Equal(2.45f, free.endDist, 4);
		// At x = 0.3 the centred span would start at -0.15. The expected span is 0.2 to 0.75, so
		// the start is held 0.2 in from the wall end and the width shrinks.
		Opening atEnd = Fit(corridor, 0.3f, true);
		Assert.Equal(0.2f, atEnd.startDist, 4);
		Assert.Equal(0.75f, atEnd.endDist, 4);
		// Next to the South wall's door, the centred span at 1.7 would be 1.25 to 2.15. The
		// expected span is 1.3 to 2.1, so the fit trims it to the gap.
		Opening besideDoor = Fit(south, 1.7f, true);
		Assert.Equal(1.3f, besideDoor.startDist, 4);
		Assert.Equal(2.1f, besideDoor.endDist, 4);
		// At x = 2.2 on the South wall no fit is found, and the opening is left 0.2 wide.
		Opening squeezed = Fit(south, 2.2f, false);
		Assert.Equal(0.2f, squeezed.ArcWidth(), 4);
	}

	[Fact]
	public void AWallIsHiddenAndShownAgain()
	{
		Assert.True(Scene.Open("house", Files.House));
		List<Wall> walls = Walls(CameraController.self.currentStorey);
		Wall south = walls[0], corridor = walls[1];

		// Hiding a shown wall returns {0,0}. After the height and thickness are set to 0, showing
		// it again returns {2.4, 0.1}, the height and thickness it had when the file was opened.
		Assert.Equal(new[] { 0f, 0f }, south.HideShowWall());
		Assert.False(south.isWallShown);
		south.SetInternalHeight(0f, true, false);
		south.SetThickness(0f);
		Assert.Equal(new[] { 2.4f, 0.1f }, south.HideShowWall());
		Assert.True(south.isWallShown);

		// ShowAllWalls brings back the same height and thickness on the zeroed South wall and on
		// the Corridor wall, which is only flagged as hidden, and marks both as shown.
		south.SetInternalHeight(0f, true, false);
		corridor.isWallShown = false;
		Wall.ShowAllWalls();
		Assert.Equal(2.4f, south.internalHeight, 4);
		Assert.Equal(2.4f, corridor.internalHeight, 4);
		Assert.Equal(0.1f, corridor.thickness, 4);
		Assert.True(corridor.isWallShown);
	}

	[Fact]
	public void WallsShowTheirHeightsEachFrame()
	{
		Assert.True(Scene.Open("house", Files.House));
		Wall south = CameraController.self.currentStorey.firstWall;

		// SetInternalHeight does not rebuild the mesh at once. The bounds still read 2.4 until a
		// frame runs, and after it the mesh and the first side's collider both reach 3.
		south.SetInternalHeight(3f, true, false);
		Assert.Equal(2.4f, south.GetComponent<MeshFilter>().mesh.bounds.max.y, 4);
		Scene.Run("frame");
		Assert.Equal(3f, south.GetComponent<MeshFilter>().mesh.bounds.max.y, 4);
		Assert.Equal(3f, south.firstSide.GetComponent<BoxCollider>().size.y, 4);

		// The first top polygon with these flags is one half of the top, from z = 0.05 to 0, at
		// the new height of 3 and along the wall's length of 4.
		List<Vector3> half = south.CreateWallTopPolygons(0, false, false, true, false, 0)[0];
		Assert.Equal(new[] { new Vector3(0, 3, 0.05f), new Vector3(4, 3, 0.05f), new Vector3(4, 3, 0), new Vector3(0, 3, 0) }, half);
	}

	[Fact]
	public void DoorTypesComeFromTheCatalogue()
	{
		ArchDoorTypes types = ArchDoorTypes.basicDoors;
		// This GetType is the catalogue's lookup by name, not object.GetType. An unknown name
		// returns null and logs the name.
		Assert.Equal(Door.Type.Slide, types.GetType("slide").type);
		// The central bifold type has two panels in each leaf.
		Assert.Equal(new[] { 2, 2 }, new[] { types.bifoldCentral.panel1Count, types.bifoldCentral.panel2Count });
		Assert.Null(types.GetType("revolving"));
		Assert.Contains("Unable to Get Door Type: revolving", Scene.logs);
	}

	[Fact]
	public void ADownlightIsOnOnlyOnTheCurrentStorey()
	{
		Assert.True(Scene.Open("house", Files.House));
		Storey ground = CameraController.self.currentStorey;

		// Builds a Downlight under the given storey, with an optional red Light child and a
		// LightGeom renderer.
		Downlight Fixture(Storey storey, bool withLight)
		{
			GameObject fixture = new GameObject("Downlight");
			fixture.transform.SetParent(storey.transform);
			if (withLight)
			{
				GameObject light = new GameObject("Light");
				light.AddComponent<Light>().color = Color.red;
				light.transform.SetParent(fixture.transform);
			}
			GameObject geom = new GameObject("LightGeom");
			geom.AddComponent<MeshRenderer>();
			geom.transform.SetParent(fixture.transform);
			return fixture.AddComponent<Downlight>();
		}

		// One frame sets each fixture. The light on the current storey stays on and its geometry
		// takes the light's red. The one on the other storey is switched off and its geometry
		// turns black. The one with no Light child gets white.
		Downlight on = Fixture(ground, true), off = Fixture(ground.nextAbove, true), plain = Fixture(ground, false);
		Scene.Run("frame");

		Assert.True(on.transform.Find("Light").gameObject.activeSelf);
		Assert.Equal(Color.red, on.transform.Find("LightGeom").GetComponent<MeshRenderer>().material.color);
		Assert.False(off.transform.Find("Light").gameObject.activeSelf);
		Assert.Equal(Color.black, off.transform.Find("LightGeom").GetComponent<MeshRenderer>().material.color);
		Assert.Equal(Color.white, plain.transform.Find("LightGeom").GetComponent<MeshRenderer>().material.color);

		on.ToggleMeshRenderer(false);
		Assert.False(on.transform.Find("LightGeom").GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void DimensionLinesAreDrawnUpdatedLabelledInTheCurrentUnitAndDestroyed()
	{
		CameraController cc = CameraController.self;
		// A horizontal line from 0 to (2,0,0) has length 2 and centre (1,0,0). Its line sits 0.05
		// up and is 20 wide, and drawing it makes the dimension camera the line library's 3D
		// camera.
		Dimension3D dimensions = new Dimension3D(cc.camDimension);
		dimensions.DrawDimensionLine(Dimension3D.LinePosition.Horizontal, Vector3.zero, new Vector3(2, 0, 0), null, null);
		Dimension3D.LineData line = dimensions.lineMeasurements[0];
		Assert.Equal(2f, line.length);
		Near(new Vector3(1, 0, 0), line.centerPt);
		Assert.Equal(0.05f, line.line.rectTransform.anchoredPosition.y);
		Assert.Equal(20f, line.line.lineWidth);
		Assert.Same(cc.camDimension, Vectrosity.VectorLine.Camera3D);

		// With updateOnly set, drawing the horizontal line again to length 3 updates the first
		// entry's points in place and adds no new entry. The vertical line that follows is new, so
		// it is added.
		dimensions.updateOnly = true;
		dimensions.DrawDimensionLine(Dimension3D.LinePosition.Horizontal, Vector3.zero, new Vector3(3, 0, 0), null, null);
		Assert.Single(dimensions.lineMeasurements);
		Near(new Vector3(3, 0, 0), line.line.points3[1]);
		dimensions.DrawDimensionLine(Dimension3D.LinePosition.Vertical, Vector3.zero, new Vector3(0, 0, 1.5f), null, null);
		Assert.Equal(2, dimensions.lineMeasurements.Count);

		dimensions.ShowDimensionLabels();
		Assert.True(cc.dimensionsPanel.activeSelf);
		Assert.Same(cc.dimensionsPanel.transform, line.go.transform.parent);
		// Labels are shown in metres to two decimals. The first label is placed at the screen
		// point of its new midpoint (1.5,0,0).
		Assert.Equal(new[] { "3.00m", "1.50m" }, dimensions.lineMeasurements.Select(l => l.text.text));
		Near(cc.camDimension.WorldToScreenPoint(new Vector3(1.5f, 0, 0)), line.go.transform.position);
		// Switching to feet and updating relabels 3 m as 9.84ft, since 3 / 0.3048 ≈ 9.84.
		UnitConversionController.Instance.unit = UnitConversionController.Unit.Foot;
		dimensions.UpdateDimensionLabels();
		Assert.Equal("9.84ft", line.text.text);

		// Destruction finishes after a frame. Every line is then null, the panel is hidden, and
		// only its DimensionEditView child is left.
		dimensions.DestroyDimensions();
		Scene.Run("frame");
		Assert.All(dimensions.lineMeasurements, l => Assert.Null(l.line));
		Assert.False(cc.dimensionsPanel.activeSelf);
		Assert.Equal(new[] { "DimensionEditView" }, cc.dimensionsPanel.transform.Cast<Transform>().Select(t => t.name));
	}
}
