using System.Linq;
using TMPro;
using UnityEngine;
using Walkthrough2D;
using Walkthrough2D.Sketch;
using Xunit;

public class Walkthrough2DTests
{
	/// <summary>
	/// Opens the house and shows the sketch of the storey, the ground floor unless told.
	/// </summary>
	static SketchStructure Sketch(bool firstFloor = false)
	{
		Scene.Start();
		Assert.True(Scene.Open("house", Files.House));
		if (firstFloor)
			CameraController.self.currentStorey = CameraController.self.currentStorey.nextAbove;
		CameraController.self.SetSketchActive(true);
		Scene.Run("frame");
		return MainSystem.sketch.structure;
	}

	static string[] Names(System.Collections.Generic.IEnumerable<Component> components)
	{
		return components.Select(c => c.name).ToArray();
	}

	[Fact]
	public void EnteringTheSketchBuildsThePlanOfTheStoreyAndLeavingTakesItDown()
	{
		SketchStructure sketch = Sketch();

		Assert.Equal((int)CModes.twodeeit, CameraController.self.modeStatus);
		Assert.True(CameraController.self.sketchMode);
		Assert.Equal(new[] { "Rooms", "WallGhosts", "Walls", "Doors", "Windows", "Openings", "RoomLabels", "FloorNames", "Widgets", "MeasurementHolder", "AlignmentHolder", "DimensionArrows", "RoomLabels3D", "SketchNotes" },
			sketch.holders.Select(h => h.name));
		Assert.Equal(new[] { "WallRef_South", "WallRef_Corridor" }, Names(sketch.wallHolder.GetComponentsInChildren<WallReference>()));
		Assert.Equal(6, sketch.walls[0].wall2D.visible.GetComponent<MeshFilter>().mesh.triangles.Length);
		Assert.Equal(new[] { "RoomRef_Kitchen" }, Names(sketch.roomHolder.GetComponentsInChildren<RoomReference>()));
		Assert.Equal(6, sketch.rooms[0].view2D.visible.GetComponent<MeshFilter>().mesh.triangles.Length);
		Assert.Equal(new[] { "Kitchen", "12.00 m²" }, sketch.roomLabelHolder.GetComponentsInChildren<TextMeshPro>().Select(t => t.text));

		Camera camera = sketch.camera.unityCamera;
		Assert.True(camera.transform.forward == new Vector3(0, -1, 0) && camera.transform.up == Vector3.forward);
		foreach (Vector3 corner in new[] { sketch.storey3DBounds.min, sketch.storey3DBounds.max })
		{
			Vector3 screen = camera.WorldToScreenPoint(corner);
			Assert.InRange(screen.x, 0f, Screen.width);
			Assert.InRange(screen.y, 0f, Screen.height);
		}
		Assert.Same(camera, sketch.helpLinesPool.camera);
		Assert.Empty(sketch.wallGhostsHolder.GetComponentsInChildren<WallReference>());

		CameraController.self.SetSketchActive(false);
		Scene.Run("frame");
		Assert.Equal((int)CModes.aerial, CameraController.self.modeStatus);
		Assert.DoesNotContain(EngineLoop.Roots(), r => r.name == "Walls" || r.name == "Sketch-Camera");

		CameraController.self.currentStorey = CameraController.self.currentStorey.nextAbove;
		CameraController.self.SetSketchActive(true);
		Scene.Run("frame");
		Assert.Equal(new[] { "WallRef_Bay" }, Names(sketch.wallHolder.GetComponentsInChildren<WallReference>()));
		WallReference[] ghosts = sketch.wallGhostsHolder.GetComponentsInChildren<WallReference>();
		Assert.Equal(new[] { "WallRef_South", "WallRef_Corridor" }, Names(ghosts));
		Assert.All(ghosts, g => Assert.True(g.element.IsGhosted && g.wall2D.visible.meshRenderer.sharedMaterial == WallReference.sharedGhostMaterial));

		CameraController.self.SetSketchActive(false);
		Assert.All(ghosts, g => Assert.False(g.element.IsGhosted));
	}

	[Fact]
	public void AGhostWallGoesWhenItsWallIsDestroyed()
	{
		SketchStructure sketch = Sketch(true);
		Wall south = Storey.lowest.firstWall;
		Object.Destroy(south.gameObject);
		Scene.Run("frame 2");
		Assert.Equal(new[] { "WallRef_Corridor" }, Names(sketch.wallGhostsHolder.GetComponentsInChildren<WallReference>()));
	}

	[Fact]
	public void TheInputStateFollowsThePointerAndKeys()
	{
		SketchStructure sketch = Sketch();
		InputState input = sketch.input;

		Scene.Run("mouse 100 100", "frame", "press", "frame");
		Assert.True(input.clickStart && input.clickDown);
		Assert.Equal(new Vector3(100, 100, 0), input.clickStartScreenPosition);
		Assert.False(input.wasClickStartOverUI);

		Scene.Run("mouse 120 100", "frame");
		Assert.False(input.clickStart);
		Assert.Equal(new Vector3(20, 0, 0), input.deltaScreenPosition);
		Assert.Equal(2f / 30f, input.clickDownTime, 4);
		Assert.Equal(sketch.GetWorldClickPosition(new Vector3(120, 100)) - sketch.GetWorldClickPosition(new Vector3(100, 100)), input.deltaWorldPosition);
		Assert.Equal(0f, input.clickCurrentWorldPosition.y, 4);
		Assert.True(input.didDrag);

		Scene.Run("release", "frame");
		Assert.True(input.clickEnd && input.didDrag);
		Assert.Equal(new Vector3(120, 100, 0), input.clickUpScreenPosition);
		Scene.Run("key LeftShift", "frame");
		Assert.False(input.didDrag);
		Assert.True(input.onMultiSelectKey);
		Scene.Run("frame");
		Assert.False(input.onMultiSelectKey);

		CameraController.self.dimensionsPanel.SetActive(true);
		CameraController.self.dimensionEditHandler.dimensionEditView.SetActive(true);
		Scene.Run("mouse 960 540", "press", "frame");
		Assert.True(input.wasClickStartOverUI && input.wasClickDownOverUI);
		Assert.Equal("DimensionEditView", input.clickStartRaycastResults[0].gameObject.name);
	}

	[Fact]
	public void RoomsAddedRenamedOrChangedInTheSketchAreShownAgain()
	{
		SketchStructure sketch = Sketch();
		Storey ground = CameraController.self.currentStorey;
		ArchRoom kitchen = ground.GetComponentInChildren<ArchRoom>();

		ArchRoom office = ArchRoom.Create(ground, "Office", 50);
		office.outline = new System.Collections.Generic.List<Vector3> { new Vector3(0, 0, 3), new Vector3(2, 0, 3), new Vector3(2, 0, 5), new Vector3(0, 0, 5) };
		office.CreateFloor();
		sketch.addedRooms.Add(office);
		Scene.Run("frame");
		Assert.Equal(new[] { "Kitchen", "Office" }, sketch.rooms.Select(r => r.archRoom.roomName));
		Assert.NotNull(sketch.roomHolder.transform.Find("RoomRef_Office/Room2D_Office"));
		Assert.Equal(2, sketch.selectables.Count);
		Assert.Equal(new[] { "Kitchen", "Office" }, sketch.roomLabels.Select(l => l.GetComponent<TextMeshPro>().text));

		kitchen.roomName = "Dining";
		kitchen.outline[2] = new Vector3(4, 0, 4);
		kitchen.CreateFloor();
		sketch.modified3Ds.Add(kitchen.floorObj);
		Scene.Run("frame");
		Assert.Equal("Dining", sketch.roomLabels[0].GetComponent<TextMeshPro>().text);
		Assert.Equal("14.00 m²", sketch.metricLabels[0].GetComponentInChildren<TextMeshPro>().text);
		Assert.Contains(new Vector3(4, 0, 4), sketch.rooms[0].view2D.visible.GetComponent<MeshFilter>().mesh.vertices);

		sketch.camera.orthographicSize = 8f;
		sketch.zoomPanState.isZooming = true;
		Scene.Run("frame");
		Assert.All(sketch.roomLabels, l => Assert.Equal(4f, l.GetComponent<TextMeshPro>().fontSize));
	}

	[Fact]
	public void ARoomViewFlaggedWithoutItsRoomReferenceFails()
	{
		SketchStructure sketch = Sketch();
		sketch.rooms.Clear();
		sketch.modified3Ds.Add(CameraController.self.currentStorey.GetComponentInChildren<ArchRoom>().floorObj);
		Scene.Run("frame");
		Assert.Contains(Scene.logs, l => l.StartsWith("Exception: Exception: Invalid Use Case"));
	}
}
