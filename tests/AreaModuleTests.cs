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
		return MainSystem.areaGroups.groups.ToArray();
	}

	static ArchRoom Room(string name)
	{
		return EngineLoop.Roots().SelectMany(r => r.GetComponentsInChildren<ArchRoom>()).First(r => r.roomName == name);
	}

	static Wall WallNamed(string name)
	{
		return EngineLoop.Roots().SelectMany(r => r.GetComponentsInChildren<Wall>()).First(w => w.name == name);
	}

	static string[] WallNames<T>(IEnumerable<RoomSide<T>> sides)
	{
		return sides.Select(s => s.wall.name).OrderBy(n => n).ToArray();
	}

	static void Click(AreaModuleStructure area, float x, float z)
	{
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

		Click(area, 2, 2);
		Assert.Empty(groups[0].allMeshes);

		area.sideBar.Select(groups[0]);
		Click(area, 2, 2);
		Assert.True(groups[0].IsContain(a.floorAreaMesh) && area.elements.IsMeshHighlighted(a.floorAreaMesh));
		Assert.Equal(15.21f, groups[0].totalArea, 2);
		Click(area, 2, 2);
		Assert.Empty(groups[0].allMeshes);
		Assert.False(area.elements.IsMeshHighlighted(a.floorAreaMesh));

		WallSide outer = WallNamed("South-A").GetSide(new Vector3(2, 0, -1), new Vector3(2, 0, 0));
		Click(area, 2, -0.03f);
		Assert.Equal(new[] { outer.areaMesh }, groups[0].allMeshes);
		Assert.True(groups[0].IsContain(outer.areaMesh) && outer.areaMesh.IsExplicitInGroup(groups[0]));

		area.sideBar.Select(groups[1]);
		Click(area, 2, -0.03f);
		Assert.Empty(groups[1].allMeshes);
		Assert.Equal("Element is already assigned on Net Internal", EngineLoop.Roots().SelectMany(r => r.GetComponentsInChildren<TextMeshProUGUI>()).Single(t => t.gameObject.activeInHierarchy && t.text.StartsWith("Element")).text);

		Vector3 start = area.camera.unityCamera.WorldToScreenPoint(new Vector3(6, 0, 2));
		Scene.Run($"mouse {start.x} {start.y}", "frame", "press", "frame", $"mouse {start.x + 40} {start.y}", "frame", "release", "frame");
		Assert.Empty(groups[1].allMeshes);
	}

	[Fact]
	public void TheRoomsOfAnAreaListTheGivenStoreyFirst()
	{
		AreaGroup gross = OpenFlat()[1];
		ArchRoom c = Room("C");
		foreach (string room in new[] { "C", "A", "B" })
			Room(room).SelectRelatedAreas(gross, false, true, false);

		Storey ground = Room("A").storey;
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
		Assert.Equal(33.17f, gross.totalArea, 2);

		RoomGroup[] rooms = new AreaRoomGroups(gross).SortedRooms(Room("A").storey);
		Assert.Equal(gross.totalArea, rooms.Sum(r => r.totalArea), 2);
		foreach (WallVec side in WallNamed("Middle").wallVecs)
			Assert.Single(rooms, r => r.allMeshes.Contains(side.wallSide.areaMesh));
	}

	[Fact]
	public void ARoomsPerimeterSplitsIntoSidesSharedWithRoomsOfTheAreaAndTheRest()
	{
		AreaGroup gross = OpenFlat()[1];
		ArchRoom a = Room("A");
		a.SelectRelatedAreas(gross, false, true, false);
		FindRelevantRoomSides alone = new FindRelevantRoomSides(a, gross);
		Assert.Equal(new[] { "Middle", "North-A", "South-A", "West" }, WallNames(alone.perimeterSides));
		Assert.Empty(alone.includedSides);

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

		RoomGroupSelection inside = RoomGroupSelection.GetResult(net, b);
		Assert.True(inside.IsRelated(b.unusableAreaMesh));
		Assert.False(inside.IsRelated(southInside.areaMesh) || inside.IsRelated(window.GetOpeningSide(southInside).areaMesh));

		RoomGroupSelection outside = RoomGroupSelection.GetResult(gross, b);
		Assert.True(outside.IsRelated(southInside.areaMesh) && outside.IsRelated(southOutside.areaMesh));
		Assert.True(outside.IsRelated(window.GetOpeningSide(southInside).areaMesh));
		Assert.False(outside.IsRelated(window.GetOpeningSide(southOutside).areaMesh));
		Assert.Contains(window.GetOpeningSide(southInside).plasterMesh, outside.excludedIncludeType);

		a.SelectRelatedAreas(gross, false, true, false);
		Assert.Equal(new[] { gross }, RoomGroupSelection.GetResult(net, a).overriden.Keys);
		Assert.Contains(a.unusableAreaMesh, RoomGroupSelection.GetResult(net, a).overriden[gross]);
		a.SelectRelatedAreas(net, false, true, false);
		Assert.False(gross.IsContain(a.unusableAreaMesh));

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
		a.SelectRelatedAreas(groups[0], false, true, false);
		WallSide west = WallNamed("West").wallVecs[0].wallSide;
		groups[1].Add(west.areaMesh, true);

		ExplicitSideSelections selections = ExplicitSideSelections.GetResult(a, new[] { a.floorAreaMesh, west.areaMesh, null });
		Assert.Null(selections.GetExplicitArea(a.floorAreaMesh));
		Assert.Equal(new[] { groups[1] }, selections.GetExplicitArea(west.areaMesh));
	}

	[Fact]
	public void EditsQueueTheAreaMeshesToRefresh()
	{
		OpenFlat();
		RecentUpdatedArea recent = CameraController.self.areaController.recentUpdated;
		Wall middle = WallNamed("Middle");
		OpeningSide doorSide = middle.openings[0].oSides[0];

		recent.AddWall(middle);
		HashSet<AreaMesh> queued = recent.PopulateForUpdatesAreaMeshes();
		Assert.Equal(6, queued.Count);
		Assert.Contains(middle.wallVecs[1].wallSide.areaMesh, queued);
		Assert.Contains(doorSide.plasterMesh, queued);
		Assert.Empty(recent.PopulateForUpdatesAreaMeshes());

		ArchRoom a = Room("A");
		recent.TryAddRoom(a);
		Assert.Empty(recent.PopulateForUpdatesAreaMeshes());
		recent.OnNewUserAction(UndoType.MoveRoom);
		recent.OnNewUserAction(UndoType.Unknown);
		recent.TryAddRoom(a);
		Assert.Contains(a.floorAreaMesh, recent.PopulateForUpdatesAreaMeshes());
		Scene.Run("frame");
		recent.TryAddRoom(a);
		Assert.Empty(recent.PopulateForUpdatesAreaMeshes());

		GameObject placed = new GameObject("Column", typeof(ObjectInfo), typeof(BoxCollider));
		placed.transform.SetParent(a.storey.transform, false);
		placed.transform.position = new Vector3(1, 0, 1);
		Column column = placed.AddComponent<Column>();
		Scene.Run("frame");
		recent.AddFromUndo(placed, UndoType.CreateObject);
		Assert.Equal(new[] { column.areaMesh, a.unusableAreaMesh }, recent.PopulateForUpdatesAreaMeshes());
		recent.AddFromUndo(placed, UndoType.DeleteWall);
		Assert.Empty(recent.PopulateForUpdatesAreaMeshes());
	}
}
