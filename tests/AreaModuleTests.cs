/*
 * Drives the application through scripted frames, clicks and drags to check how area groups
 * collect room floors, wall sides, openings and stairs, and what their totals come to. Each test
 * writes a SketchPreference.json into a fresh data folder, signs in and starts the scene, then
 * opens a plan and reads the area groups, which come back in the order of the preferences'
 * AreaNames. The helpers find rooms and walls by name across all roots, and turn world points on
 * the ground plane into screen points for the area or sketch camera. Totals are compared to two
 * decimals, so each expected sum is written out as its parts in square metres.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Walkthrough2D.AreaModule;
using Xunit;

public class AreaModuleTests
{
	/// <summary>
	/// Opens the flat with the areas Net Internal (order 1) and Gross External (order 2) in one
	/// layer, and gives the two groups.
	/// </summary>
	static AreaGroup[] OpenFlat()
	{
		System.IO.File.WriteAllText(System.IO.Path.Combine(Scene.NewDataFolder(), "SketchPreference.json"), Files.AreaPrefs);
		Services.SignInService.SignIn(-1);
		Scene.StartWithData();
		Assert.True(Scene.Open("flat", Files.Flat));
		Scene.Run("frame");
		// ToArray copies the groups, so index 0 stays Net Internal and index 1 Gross External for
		// the rest of the test.
		return MainSystem.areaGroups.groups.ToArray();
	}

	static ArchRoom Room(string name)
	{
		// First throws when no room has the name, so a misspelt name fails the test at once
		// instead of giving null.
		return EngineLoop.Roots().SelectMany(r => r.GetComponentsInChildren<ArchRoom>()).First(r => r.roomName == name);
	}

	static Wall WallNamed(string name)
	{
		// Matches on the GameObject's name, where Room matches roomName; First throws if no wall
		// has it.
		return EngineLoop.Roots().SelectMany(r => r.GetComponentsInChildren<Wall>()).First(w => w.name == name);
	}

	static string[] WallNames<T>(IEnumerable<RoomSide<T>> sides)
	{
		// Sorted so the assertions compare the walls regardless of the order the sides were found
		// in; a wall with two matching sides appears twice.
		return sides.Select(s => s.wall.name).OrderBy(n => n).ToArray();
	}

	static void Click(AreaModuleStructure area, float x, float z)
	{
		// y = 0 puts the point on the floor plane; the mouse moves there, and the press and the
		// release each get their own frame, so they arrive as one press and one release at the
		// same spot.
		Vector3 screen = area.camera.unityCamera.WorldToScreenPoint(new Vector3(x, 0, z));
		Scene.Run($"mouse {screen.x} {screen.y}", "frame", "press", "frame", "release", "frame");
	}

	[Fact]
	public void AClickInTheAreaModeTogglesOneElementOfTheSelectedGroup()
	{
		AreaGroup[] groups = OpenFlat();
		CameraController.self.SetAreaActive(true);
		Scene.Run("frame");
		AreaModuleStructure area = CameraController.self.areaController.structure;
		ArchRoom a = Room("A");

		// No group is picked in the list yet, and the test expects this click on A's floor to add
		// nothing.
		Click(area, 2, 2);
		Assert.Empty(groups[0].allMeshes);

		// Picking Net Internal makes it the side bar's selected entry, and only its row gets a
		// Selected child.
		Scene.Run("click " + List + "Net Internal", "frame");
		Assert.Same(groups[0], area.sideBar.selectedEntry);
		Assert.True(GameObject.Find(List + "Net Internal/Selected") != null && GameObject.Find(List + "Gross External/Selected") == null);
		// With Net Internal picked, the same click adds A's floor, highlights it and shows the
		// total as "15.21 m²"; the third click takes it out and clears the highlight.
		Click(area, 2, 2);
		Assert.True(groups[0].IsContain(a.floorAreaMesh) && area.elements.IsMeshHighlighted(a.floorAreaMesh));
		Assert.Equal(15.21f, groups[0].totalArea, 2);
		Assert.Equal("15.21 m²", GameObject.Find(List + "Net Internal/Total").GetComponent<UnityEngine.UI.Text>().text);
		Click(area, 2, 2);
		Assert.Empty(groups[0].allMeshes);
		Assert.False(area.elements.IsMeshHighlighted(a.floorAreaMesh));

		// GetSide gets a point south of South-A and one on its line, which picks its outer side;
		// the click at z = −0.03 lands just south of the line, on that side.
		WallSide outer = WallNamed("South-A").GetSide(new Vector3(2, 0, -1), new Vector3(2, 0, 0));
		Click(area, 2, -0.03f);
		Assert.Equal(new[] { outer.areaMesh }, groups[0].allMeshes);
		// A side picked by itself is explicit in the group, not only contained in it.
		Assert.True(groups[0].IsContain(outer.areaMesh) && outer.areaMesh.IsExplicitInGroup(groups[0]));

		// The same side, already in Net Internal, is refused for Gross External; the warning is
		// read from the single active TextMeshPro text that starts with Element.
		area.sideBar.Select(groups[1]);
		Click(area, 2, -0.03f);
		Assert.Empty(groups[1].allMeshes);
		Assert.Equal("Element is already assigned on Net Internal", EngineLoop.Roots().SelectMany(r => r.GetComponentsInChildren<TextMeshProUGUI>()).Single(t => t.gameObject.activeInHierarchy && t.text.StartsWith("Element")).text);

		// A press, a 40-pixel move and a release form a drag, not a click, so the group must stay
		// empty.
		Vector3 start = area.camera.unityCamera.WorldToScreenPoint(new Vector3(6, 0, 2));
		Scene.Run($"mouse {start.x} {start.y}", "frame", "press", "frame", $"mouse {start.x + 40} {start.y}", "frame", "release", "frame");
		Assert.Empty(groups[1].allMeshes);
		// Leaving the area mode removes the group list from the canvas.
		CameraController.self.SetAreaActive(false);
		Scene.Run("frame");
		Assert.Null(GameObject.Find("Main/Canvas/AreaGroupList"));
	}

	/// <summary>
	/// Path prefix of the group list's rows; each row is named after its area.
	/// </summary>
	const string List = "Main/Canvas/AreaGroupList/";

	/// <summary>
	/// A house: on the ground, Living and Kitchen share the partition P1 with a sliding door, and
	/// the outer walls S1 (with the front door) and N1 each run past both; the Loft above has
	/// walls 2 m high. The preferences hold four areas in three layers, with the thresholds given.
	/// </summary>
	static AreaGroup[] OpenHouse(string lowHeadHeight = "1.5", string unusable = "1")
	{
		// One counter shared by the local functions below, so every wall, door and room gets its
		// own id from 100 up, in the order the string is built; the storeys keep the fixed ids 1
		// and 2.
		int id = 100;
		// The line argument carries the start point, then endPt and the end point, so each call
		// gives one straight wall 0.2 thick; a door, when given, follows in the wall's Openings
		// group with its startDist and endDist along the wall.
		string Wall(string name, string line, string height = "2.4", string door = null) => $"wall 2048 {id++} {name}\nstartHeight {height}\nendHeight {height}\nthickness 0.2\nisThicknessLocked False\nisHeightLocked False\nautoReachCeiling False\nreachesCeiling True\narcHeight 0\nrefs Plaster\nstartPt {line}\n"
			+ (door == null ? "" : $"group Openings\ndoor 2048 {id++} {door}\nbottom 0\ntop 2.1\ndoorType Single\nswingLeft False\nend\n");
		// Outlines are axis-aligned rectangles on y = 0, listed corner by corner: Living spans 0.1
		// to 4.9 both ways, so its floor is 4.8 × 4.8 = 23.04 m², Kitchen 3.8 × 4.8 = 18.24 and
		// Loft 3.8 × 3.8 = 14.44.
		string Room(string name, string x0, string z0, string x1, string z1) => $"room 2048 {id++} {name}\noutline {x0} 0 {z0} {x1} 0 {z0} {x1} 0 {z1} {x0} 0 {z1}\n";
		// Each storey closes with end; the Attic sits at elevation 2.6 and its walls get the
		// height 2 instead of the default 2.4.
		string house = "version 27\nstorey 2048 1 Ground\nelevation 0\ngroup CurrentStorey\n" + Wall("S1", "0 0 0\nendPt 9 0 0", door: "Front\nstartDist 1\nendDist 2") + Wall("E1", "9 0 0\nendPt 9 0 5")
			+ Wall("N1", "9 0 5\nendPt 0 0 5") + Wall("W1", "0 0 5\nendPt 0 0 0") + Wall("P1", "5 0 0\nendPt 5 0 5", door: "Slider\nstartDist 2\nendDist 3.2")
			+ Room("Living", "0.1", "0.1", "4.9", "4.9") + Room("Kitchen", "5.1", "0.1", "8.9", "4.9") + "end\nstorey 2048 2 Attic\nelevation 2.6\ngroup CurrentStorey\n"
			+ Wall("SA", "0 0 0\nendPt 4 0 0", "2") + Wall("EA", "4 0 0\nendPt 4 0 4", "2") + Wall("NA", "4 0 4\nendPt 0 0 4", "2") + Wall("WA", "0 0 4\nendPt 0 0 0", "2") + Room("Loft", "0.1", "0.1", "3.9", "3.9") + "end\n";
		// Doubled braces give literal JSON braces; one value sets the rule for both walls and
		// doors, for the perimeter and for the included parts alike.
		string Type(string name, string perimeter, string included, string low) => $"{{\"TypeName\":\"{name}\",\"PerimeterWalls\":\"{perimeter}\",\"PerimeterDoors\":\"{perimeter}\",\"IncludedWalls\":\"{included}\",\"IncludedDoors\":\"{included}\",\"LowHeadHeight\":\"{low}\",\"Columns\":\"Include\",\"Stairs\":\"Include\"}}";
		// order becomes ConflictIndexforWalls: Net Internal 1, Gross Internal 2, Middle 3, Gross
		// External 4.
		string Area(string name, string type, int order) => $"{{\"AreaName\":\"{name}\",\"MeasurementType\":\"{type}\",\"ConflictIndexforWalls\":{order}}}";
		// The two thresholds are spliced in raw as JSON numbers, so the arguments must be numeric
		// text; the defaults 1.5 and 1 both lie below the Loft's 2 m walls.
		System.IO.File.WriteAllText(System.IO.Path.Combine(Scene.NewDataFolder(), "SketchPreference.json"), $"{{\"GlobalSetting\":[{{\"LowHeadHeightDistance\":{lowHeadHeight},\"UnusableAreaThreshold\":{unusable}}}],\"MeasurementTypes\":["
			+ Type("NIA", "Inside", "Exclude", "Exclude") + "," + Type("GIA", "Inside", "Include", "Include") + "," + Type("MID", "Middle", "Exclude", "Exclude") + "," + Type("GEA", "Outside", "Include", "Include")
			+ "],\"AreaNames\":[" + Area("Net Internal", "NIA", 1) + "," + Area("Gross Internal", "GIA", 2) + "," + Area("Middle", "MID", 3) + "," + Area("Gross External", "GEA", 4)
			+ "],\"LayerNames\":[{\"LayerName\":\"Net\",\"AreaName\":[\"Net Internal\"]},{\"LayerName\":\"Gross\",\"AreaName\":[\"Gross Internal\"]},{\"LayerName\":\"Walls\",\"AreaName\":[\"Middle\",\"Gross External\"]}]}");
		Services.SignInService.SignIn(-1);
		Scene.StartWithData();
		Scene.Run("frame");
		Assert.True(Scene.Open("house", house));
		Scene.Run("frame");
		// Indexes 0 to 3 are Net Internal, Gross Internal, Middle and Gross External, as the tests
		// use them.
		return MainSystem.areaGroups.groups.ToArray();
	}

	/// <summary>
	/// Shows the area mode of the current storey with the group picked in the list.
	/// </summary>
	static AreaModuleStructure ShowArea(string group)
	{
		Mode("Area");
		Scene.Run("click " + List + group, "frame");
		return CameraController.self.areaController.structure;
	}

	static void Mode(string name)
	{
		// Opens the Walk dropdown in the toolbar and picks the named entry; the frame lets the
		// switch take effect.
		Scene.Run("click Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Walk", "click Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Walk/DropDownMenu/Content/" + name, "frame");
	}

	[Fact]
	public void OuterWallsRunningPastTwoRoomsAreNotSharedBetweenThem()
	{
		AreaGroup gross = OpenHouse()[1];
		AreaModuleStructure area = ShowArea("Gross Internal");
		// (2.5, 2.5) lies in Living and (7, 2.5) in Kitchen.
		Click(area, 2.5f, 2.5f);
		Click(area, 7, 2.5f);
		// Both floors plus P1 between them: P1 is 5 m long and 0.2 thick, so its 3.8 m of wall
		// give 0.76 and its 1.2 m slider 0.24. S1 and N1 run past both rooms but add nothing, and
		// of Living's sides only P1 counts as included.
		Assert.Equal(23.04f + 18.24f + 0.76f + 0.24f, gross.totalArea, 2);
		Assert.Equal(new[] { "P1" }, WallNames(new FindRelevantRoomSides(Room("Living"), gross).includedSides));
		// The per-room totals must add up to the group's, so no mesh is credited to two rooms.
		RoomGroup[] rooms = new AreaRoomGroups(gross).SortedRooms(Room("Living").storey);
		Assert.Equal(gross.totalArea, rooms.Sum(r => r.totalArea), 2);
	}

	[Fact]
	public void MeshesThatTheExcludeRulesDropLeaveTheGroup()
	{
		AreaGroup middle = OpenHouse()[2];
		AreaModuleStructure area = ShowArea("Middle");
		// Living alone: its floor plus its walls out to their middle line, among them P1's 3.8 m
		// of wall and 1.2 m slider at half its thickness, 0.1, giving 0.38 and 0.12.
		Click(area, 2.5f, 2.5f);
		Opening slider = WallNamed("P1").openings[0];
		Assert.Equal(23.04f + 0.8f + 0.1f + 0.5f + 0.9f + 0.38f + 0.12f, middle.totalArea, 2);
		// Once Kitchen joins, P1 lies between two rooms of the group and Middle excludes included
		// walls and doors, so 0.38 and 0.12 drop out while Kitchen's 18.24 (41.28 = 23.04 + 18.24)
		// and another 0.5 come in; the last assertion checks that no mesh of P1 or its slider is
		// left.
		Click(area, 7, 2.5f);
		Assert.Equal(41.28f + 0.8f + 0.1f + 0.5f + 0.9f + 0.5f, middle.totalArea, 2);
		Assert.DoesNotContain(middle.allMeshes, m => slider.oSides.Any(o => o.areaMesh == m || o.plasterMesh == m) || WallNamed("P1").wallVecs.Any(v => v.wallSide.areaMesh == m));
	}

	[Fact]
	public void TheUnusableAndLowParametersPartTheFloorWithoutCountingItTwice()
	{
		// An unusable threshold of 2.5 lies above the Loft's 2 m walls.
		AreaGroup[] groups = OpenHouse(unusable: "2.5");
		ArchRoom loft = Room("Loft");
		Room("Living").SelectRelatedAreas(groups[0], false, true, false);
		loft.SelectRelatedAreas(groups[0], false, true, false);
		// Living's 23.04 and the Loft's 14.44 each count once, and the Loft's whole floor has gone
		// to its unusable mesh.
		Assert.Equal(23.04f + 14.44f, groups[0].totalArea, 2);
		Assert.Equal(14.44f, loft.unusableAreaMesh.area, 2);

		// The house is opened again, this time with low head height 2.5; the earlier groups are
		// dropped.
		groups = OpenHouse(lowHeadHeight: "2.5");
		loft = Room("Loft");
		loft.SelectRelatedAreas(groups[3], false, true, false);
		// groups[3] is Gross External, whose type includes low head height; Net Internal excludes
		// it and gets nothing from the Loft.
		Assert.Equal(14.44f + 3.2f, groups[3].totalArea, 2);
		loft.SelectRelatedAreas(groups[0], false, true, false);
		Assert.Equal(0f, groups[0].totalArea, 2);
	}

	[Fact]
	public void PlacedStairsHaveTheirAreaWhichFollowsThemAsTheyTurn()
	{
		AreaGroup gross = OpenHouse()[1];
		Mode("Sketch");
		Camera camera = CameraController.self.sketch.structure.camera.unityCamera;
		Scene.Run("frame", "click Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Place Objects");
		Vector3 from = GameObject.Find("Main/Canvas/PlaceObjectsView/Content/Straight Stairs").transform.position, to = camera.WorldToScreenPoint(new Vector3(2, 0, 2));
		Scene.Run($"drag Main/Canvas/PlaceObjectsView/Content/Straight Stairs {from.x} {from.y} {to.x} {to.y}", "click Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Place Objects", "frame");
		Stairs stairs = Room("Living").storey.GetComponentInChildren<Stairs>();
		Assert.Equal(2f, stairs.areaMesh.area, 2);

		AreaModuleStructure area = ShowArea("Gross Internal");
		Click(area, 3.5f, 3.5f);
		// The stairs dropped at (2, 0, 2) have 2 m² of their own, and selecting Living's floor
		// brings them along, as Gross Internal's type includes stairs.
		Assert.Equal(23.04f + 2f, gross.totalArea, 2);

		Mode("Sketch");
		// The first click selects the stairs at their centre; the drag then starts 0.4 m east of
		// the centre and ends 0.4 m from it at −95°, which turns them.
		SketchClick(2, 2);
		SketchClick(2.4f, 2, 2 + 0.4f * Mathf.Cos(-95 * Mathf.Deg2Rad), 2 + 0.4f * Mathf.Sin(-95 * Mathf.Deg2Rad));
		SketchClick(3, 0);
		SketchClick(0, 0, -1, 0);
		area = ShowArea("Gross Internal");
		// After these edits the stairs reach x = 3, and the front door's area mesh starts at x =
		// 0.
		Assert.Equal(3f, stairs.areaMesh.mesh.bounds.max.x, 2);
		Assert.Equal(0f, WallNamed("S1").openings[0].oSides[0].areaMesh.mesh.bounds.min.x, 2);
		// (2.8, 2) now falls on the turned stairs, so the click takes their 2 m² out and leaves
		// Living's floor.
		Click(area, 2.8f, 2);
		Assert.Equal(23.04f, gross.totalArea, 2);
	}

	[Fact]
	public void StairsDroppedInTheSketchOrTheAerialViewHaveTheirFloorUnderThem()
	{
		// Same steps in both views, each on a freshly opened house.
		foreach (string mode in new[] { "Sketch", "Aerial" })
		{
			AreaGroup gross = OpenHouse()[1];
			Mode(mode);
			// The sketch has a camera of its own; the aerial view uses the controller's main
			// camera.
			Camera camera = mode == "Sketch" ? CameraController.self.sketch.structure.camera.unityCamera : CameraController.self.mCamera;
			Scene.Run("frame", "click Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Place Objects");
			Vector3 from = GameObject.Find("Main/Canvas/PlaceObjectsView/Content/Straight Stairs").transform.position, to = camera.WorldToScreenPoint(new Vector3(3, 0, 3));
			Scene.Run($"drag Main/Canvas/PlaceObjectsView/Content/Straight Stairs {from.x} {from.y} {to.x} {to.y}", "click Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Place Objects", "frame");
			Stairs stairs = Room("Living").storey.GetComponentInChildren<Stairs>();

			AreaModuleStructure area = ShowArea("Gross Internal");
			// The click at the stairs' spot must pick only their mesh, not Living's floor under
			// them; the click at (0.3, 0.5), clear of the stairs, then gets the floor.
			Click(area, 3, 3);
			Assert.Equal(new[] { stairs.areaMesh }, gross.allMeshes);
			Click(area, 0.3f, 0.5f);
			Assert.True(gross.IsContain(Room("Living").floorAreaMesh));
		}
	}

	[Fact]
	public void ThePreviewsSummaryLeavesOutTheFloorOfAStoreyUnderTheUnusableThreshold()
	{
		// At 2.2 the unusable threshold lies above the Loft's 2 m walls, so the preview's net
		// internal value holds only Living plus Kitchen, in the app's square-unit format.
		OpenHouse(unusable: "2.2");
		Mode("Preview");
		Scene.Run("frame 60");
		Transform net = CameraController.self.aspectRationHandler.transform.FindObject<Transform>("NetInternalArea");
		Assert.Equal((23.04f + 18.24f).ShowAsUnitSq(), net.Find("ValueText").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void TheFloorsOfAnOpenedFileArePartedUnderTheCeilingOfTheirStoreysWalls()
	{
		// Low head height 2.2 lies above the Loft's 2 m walls and below the ground's 2.4, so the
		// Loft's 14.44 moves from floor to ceiling mesh while Living keeps its 23.04 floor.
		OpenHouse(lowHeadHeight: "2.2");
		ArchRoom loft = Room("Loft"), living = Room("Living");
		// Rounded to two decimals so the array compares exactly.
		Assert.Equal(new[] { 0f, 14.44f, 23.04f, 0f }, new[] { loft.floorAreaMesh.area, loft.ceilingAreamesh.area, living.floorAreaMesh.area, living.ceilingAreamesh.area }.Select(a => (float)System.Math.Round(a, 2)));
	}

	[Fact]
	public void TheWestWallsSidesOfAStoreyAsWideAsTheScreenLieBesideTheGroupList()
	{
		AreaGroup net = OpenHouse()[0];
		AreaModuleStructure area = ShowArea("Net Internal");
		// W1 runs along x = 0, so these points lie 5 cm either side of its line, one on each side;
		// both must join, making two meshes.
		Click(area, -0.05f, 2.5f);
		Click(area, 0.05f, 2.5f);
		Assert.Equal(2, net.allMeshes.Length);
		Assert.All(WallNamed("W1").wallVecs, v => Assert.True(net.IsContain(v.wallSide.areaMesh)));
	}

	/// <summary>
	/// A click on the sketch's plan, or a drag from one point to the other.
	/// </summary>
	static void SketchClick(float x, float z, float toX = float.NaN, float toZ = 0)
	{
		Camera camera = CameraController.self.sketch.structure.camera.unityCamera;
		// When toX is NaN, b is a, so every move stays on one spot and the gesture is a click.
		Vector3 a = camera.WorldToScreenPoint(new Vector3(x, 0, z)), b = float.IsNaN(toX) ? a : camera.WorldToScreenPoint(new Vector3(toX, 0, toZ));
		// The mouse also stops at the midpoint with a frame of its own, so a drag moves in two
		// steps.
		Scene.Run($"mouse {a.x} {a.y}", "frame", "press", "frame", $"mouse {(a.x + b.x) / 2} {(a.y + b.y) / 2}", "frame", $"mouse {b.x} {b.y}", "frame", "release", "frame");
	}

	[Fact]
	public void TheRoomsOfAnAreaListTheGivenStoreyFirst()
	{
		// Flat's index 1 is Gross External; C lies on a different storey from A and B.
		AreaGroup gross = OpenFlat()[1];
		ArchRoom c = Room("C");
		foreach (string room in new[] { "C", "A", "B" })
			Room(room).SelectRelatedAreas(gross, false, true, false);

		Storey ground = Room("A").storey;
		// Given the ground storey, A's and B's groups come before C's; given C's storey, C comes
		// first; FindRoomsOnArea finds all three.
		Assert.Equal(new[] { ground, ground, c.storey }, new AreaRoomGroups(gross).SortedRooms(ground).Select(g => g.target.storey));
		Assert.Same(c, new AreaRoomGroups(gross).SortedRooms(c.storey)[0].target);
		Assert.Equal(3, new FindRoomsOnArea(gross).Search().Length);
	}

	[Fact]
	public void AWallSharedByTwoRoomsOfAnAreaIsCreditedToOneOfThem()
	{
		AreaGroup gross = OpenFlat()[1];
		Room("A").SelectRelatedAreas(gross, false, true, false);
		Room("B").SelectRelatedAreas(gross, false, true, false);
		// A and B share the wall Middle; 33.17 is the total with each mesh counted once.
		Assert.Equal(33.17f, gross.totalArea, 2);

		RoomGroup[] rooms = new AreaRoomGroups(gross).SortedRooms(Room("A").storey);
		Assert.Equal(gross.totalArea, rooms.Sum(r => r.totalArea), 2);
		// Each side of Middle must be in exactly one room's meshes.
		foreach (WallVec side in WallNamed("Middle").wallVecs)
			Assert.Single(rooms, r => r.allMeshes.Contains(side.wallSide.areaMesh));
	}

	[Fact]
	public void ARoomsPerimeterSplitsIntoSidesSharedWithRoomsOfTheAreaAndTheRest()
	{
		AreaGroup gross = OpenFlat()[1];
		ArchRoom a = Room("A");
		a.SelectRelatedAreas(gross, false, true, false);
		// A alone: all four of its walls are perimeter sides and none is included.
		FindRelevantRoomSides alone = new FindRelevantRoomSides(a, gross);
		Assert.Equal(new[] { "Middle", "North-A", "South-A", "West" }, WallNames(alone.perimeterSides));
		Assert.Empty(alone.includedSides);

		// With B also in the group, Middle lies between two rooms of the area, so it and its
		// opening move to the included lists; the included side keeps A as its inside room.
		Room("B").SelectRelatedAreas(gross, false, true, false);
		FindRelevantRoomSides shared = new FindRelevantRoomSides(a, gross);
		Assert.Equal(new[] { "North-A", "South-A", "West" }, WallNames(shared.perimeterSides));
		Assert.Equal(new[] { "Middle" }, WallNames(shared.includedSides));
		Assert.Equal(new[] { "Middle" }, WallNames(shared.includedOpenings));
		Assert.Empty(shared.perimeterOpenings);
		Assert.Same(a, shared.includedSides[0].inside.room);
	}

	[Fact]
	public void SelectingARoomFollowsTheMeasurementTypeOfTheGroup()
	{
		AreaGroup[] groups = OpenFlat();
		AreaGroup net = groups[0], gross = groups[1];
		ArchRoom a = Room("A"), b = Room("B");
		WallSide southInside = WallNamed("South-B").GetSide(new Vector3(6, 0, 1), new Vector3(6, 0, 0));
		WallSide southOutside = WallNamed("South-B").GetSide(new Vector3(6, 0, -1), new Vector3(6, 0, 0));
		Opening window = WallNamed("South-B").openings[0];

		// Net Internal measures inside: B's result takes its unusable mesh but neither South-B's
		// inner side nor the window's side on it.
		RoomGroupSelection inside = RoomGroupSelection.GetResult(net, b);
		Assert.True(inside.IsRelated(b.unusableAreaMesh));
		Assert.False(inside.IsRelated(southInside.areaMesh) || inside.IsRelated(window.GetOpeningSide(southInside).areaMesh));

		// Gross External takes both sides of South-B and the window's inner area mesh, but not its
		// outer one; the window's inner plaster mesh is listed as excluded by the include rules.
		RoomGroupSelection outside = RoomGroupSelection.GetResult(gross, b);
		Assert.True(outside.IsRelated(southInside.areaMesh) && outside.IsRelated(southOutside.areaMesh));
		Assert.True(outside.IsRelated(window.GetOpeningSide(southInside).areaMesh));
		Assert.False(outside.IsRelated(window.GetOpeningSide(southOutside).areaMesh));
		Assert.Contains(window.GetOpeningSide(southInside).plasterMesh, outside.excludedIncludeType);
		Assert.True(outside.IsExcluded(window.GetOpeningSide(southInside).plasterMesh));

		// With A in Gross External, Net Internal's result for A names gross as overridden, with
		// A's unusable mesh among its meshes; selecting A in Net then takes that mesh out of
		// gross.
		a.SelectRelatedAreas(gross, false, true, false);
		Assert.Equal(new[] { gross }, RoomGroupSelection.GetResult(net, a).overriden.Keys);
		Assert.Contains(a.unusableAreaMesh, RoomGroupSelection.GetResult(net, a).overriden[gross]);
		a.SelectRelatedAreas(net, false, true, false);
		Assert.False(gross.IsContain(a.unusableAreaMesh));

		// With B also in Net, Middle's side falls under Net's excluded include type, and gross's
		// result for A denies the unusable mesh that Net holds, so it is not related.
		b.SelectRelatedAreas(net, false, true, false);
		Assert.Contains(WallNamed("Middle").wallVecs[0].wallSide.areaMesh, RoomGroupSelection.GetResult(net, a).excludedIncludeType);
		RoomGroupSelection denied = RoomGroupSelection.GetResult(gross, a);
		Assert.True(denied.IsDenied(a.unusableAreaMesh));
		Assert.False(denied.IsRelated(a.unusableAreaMesh));
	}

	[Fact]
	public void OnlyMeshesPickedByThemselvesAreExplicitInTheirGroups()
	{
		AreaGroup[] groups = OpenFlat();
		ArchRoom a = Room("A");
		// A joins Net through its room, while West's side is added to Gross External by itself,
		// with the second argument true.
		a.SelectRelatedAreas(groups[0], false, true, false);
		WallSide west = WallNamed("West").wallVecs[0].wallSide;
		groups[1].Add(west.areaMesh, true);

		// A null entry in the list is accepted; a mesh taken in through a room gives null, while
		// the side added by itself gives its group.
		ExplicitSideSelections selections = ExplicitSideSelections.GetResult(a, new[] { a.floorAreaMesh, west.areaMesh, null });
		Assert.Null(selections.GetExplicitArea(a.floorAreaMesh));
		Assert.Equal(new[] { groups[1] }, selections.GetExplicitArea(west.areaMesh));
	}

	[Fact]
	public void EditsQueueTheAreaMeshesToRefresh()
	{
		OpenFlat();
		// Popping returns the queued meshes and empties the queue, so a second pop gives nothing.
		RecentUpdatedArea recent = CameraController.self.areaController.recentUpdated;
		Wall middle = WallNamed("Middle");
		OpeningSide doorSide = middle.openings[0].oSides[0];

		recent.AddWall(middle);
		HashSet<AreaMesh> queued = recent.PopulateForUpdatesAreaMeshes();
		// Middle queues six meshes, among them a wall side and the plaster mesh of its door's
		// side.
		Assert.Equal(6, queued.Count);
		Assert.Contains(middle.wallVecs[1].wallSide.areaMesh, queued);
		Assert.Contains(doorSide.plasterMesh, queued);
		Assert.Empty(recent.PopulateForUpdatesAreaMeshes());

		ArchRoom a = Room("A");
		// A room added right after a pop is not queued; after the MoveRoom and Unknown actions it
		// is, and after one more frame it is not again.
		recent.TryAddRoom(a);
		Assert.Empty(recent.PopulateForUpdatesAreaMeshes());
		recent.OnNewUserAction(UndoType.MoveRoom);
		recent.OnNewUserAction(UndoType.Unknown);
		recent.TryAddRoom(a);
		Assert.Contains(a.floorAreaMesh, recent.PopulateForUpdatesAreaMeshes());
		Scene.Run("frame");
		recent.TryAddRoom(a);
		Assert.Empty(recent.PopulateForUpdatesAreaMeshes());

		// ObjectInfo and BoxCollider are in place before Column is added, and a frame runs before
		// AddFromUndo.
		GameObject placed = new GameObject("Column", typeof(ObjectInfo), typeof(BoxCollider));
		placed.transform.SetParent(a.storey.transform, false);
		placed.transform.position = new Vector3(1, 0, 1);
		Column column = placed.AddComponent<Column>();
		Scene.Run("frame");
		recent.AddFromUndo(placed, UndoType.CreateObject);
		// Creating the object queues its own mesh, then A's unusable mesh, in that order; the same
		// object under DeleteWall queues nothing.
		Assert.Equal(new[] { column.areaMesh, a.unusableAreaMesh }, recent.PopulateForUpdatesAreaMeshes());
		recent.AddFromUndo(placed, UndoType.DeleteWall);
		Assert.Empty(recent.PopulateForUpdatesAreaMeshes());
	}
}
