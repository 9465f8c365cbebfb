/*
 * Checks the 2D sketch view of a storey. It covers the holders, the meshes, labels and camera
 * built on entry, the teardown on exit, and the lower storey's walls shown as ghosts from above.
 * Changes are made to 3D rooms, doors, openings and windows and then put into addedRooms or
 * modified3Ds. The next frame must redraw them, and the tests compare the new points, line widths,
 * textures and label text. Other tests follow InputState through pointer and key steps, the
 * low-ceiling shading, and the dimension widgets shown for a selected room or opening handle.
 */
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
	static SketchStructure Sketch(bool firstFloor = false, string file = null)
	{
		// Every call starts the scene again and opens a layout, so a test can call it more than
		// once to switch layouts.
		Scene.Start();
		Assert.True(Scene.Open("house", file ?? Files.House));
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

		// Entering the sketch is expected to set the mode and sketchMode together, and to build
		// the holders in exactly this order.
		Assert.Equal((int)CModes.twodeeit, CameraController.self.modeStatus);
		Assert.True(CameraController.self.sketchMode);
		Assert.Equal(new[] { "Rooms", "WallGhosts", "Walls", "Doors", "Windows", "Openings", "RoomLabels", "FloorNames", "Widgets", "MeasurementHolder", "AlignmentHolder", "DimensionArrows", "RoomLabels3D", "SketchNotes" },
			sketch.holders.Select(h => h.name));
		Assert.Equal(new[] { "WallRef_South", "WallRef_Corridor" }, Names(sketch.wallHolder.GetComponentsInChildren<WallReference>()));
		// Six triangle indices make two triangles, which is one quad for the wall and one for the
		// kitchen floor.
		Assert.Equal(6, sketch.walls[0].wall2D.visible.GetComponent<MeshFilter>().mesh.triangles.Length);
		Assert.Equal(new[] { "RoomRef_Kitchen" }, Names(sketch.roomHolder.GetComponentsInChildren<RoomReference>()));
		Assert.Equal(6, sketch.rooms[0].view2D.visible.GetComponent<MeshFilter>().mesh.triangles.Length);
		// The kitchen is 4 × 3 per its dimension lines, so its area label reads 12.00 m².
		Assert.Equal(new[] { "Kitchen", "12.00 m²" }, sketch.roomLabelHolder.GetComponentsInChildren<TextMeshPro>().Select(t => t.text));

		Camera camera = sketch.camera.unityCamera;
		// The sketch camera looks straight down with +z as screen up. Both corners of the storey
		// bounds must land on screen.
		Assert.True(camera.transform.forward == new Vector3(0, -1, 0) && camera.transform.up == Vector3.forward);
		foreach (Vector3 corner in new[] { sketch.storey3DBounds.min, sketch.storey3DBounds.max })
		{
			Vector3 screen = camera.WorldToScreenPoint(corner);
			Assert.InRange(screen.x, 0f, Screen.width);
			Assert.InRange(screen.y, 0f, Screen.height);
		}
		Assert.Same(camera, sketch.helpLinesPool.camera);
		Assert.Empty(sketch.wallGhostsHolder.GetComponentsInChildren<WallReference>());

		// Leaving the sketch must restore aerial mode and remove the Walls and Sketch-Camera
		// roots.
		CameraController.self.SetSketchActive(false);
		Scene.Run("frame");
		Assert.Equal((int)CModes.aerial, CameraController.self.modeStatus);
		Assert.DoesNotContain(EngineLoop.Roots(), r => r.name == "Walls" || r.name == "Sketch-Camera");

		// From the floor above, the ground floor's walls must come back as ghosts that use the
		// shared ghost material. The storey's own wall goes in the normal holder.
		CameraController.self.currentStorey = CameraController.self.currentStorey.nextAbove;
		CameraController.self.SetSketchActive(true);
		Scene.Run("frame");
		Assert.Equal(new[] { "WallRef_Bay" }, Names(sketch.wallHolder.GetComponentsInChildren<WallReference>()));
		WallReference[] ghosts = sketch.wallGhostsHolder.GetComponentsInChildren<WallReference>();
		Assert.Equal(new[] { "WallRef_South", "WallRef_Corridor" }, Names(ghosts));
		Assert.All(ghosts, g => Assert.True(g.element.IsGhosted && g.wall2D.visible.meshRenderer.sharedMaterial == WallReference.sharedGhostMaterial));

		// The ghost flag on the ground walls must be cleared as soon as the sketch is left, with
		// no frame run in between.
		CameraController.self.SetSketchActive(false);
		Assert.All(ghosts, g => Assert.False(g.element.IsGhosted));
	}

	[Fact]
	public void AGhostWallGoesWhenItsWallIsDestroyed()
	{
		SketchStructure sketch = Sketch(true);
		Wall south = Storey.lowest.firstWall;
		// After the lower wall is destroyed and two frames run, its ghost must be gone while the
		// other ghost stays.
		Object.Destroy(south.gameObject);
		Scene.Run("frame 2");
		Assert.Equal(new[] { "WallRef_Corridor" }, Names(sketch.wallGhostsHolder.GetComponentsInChildren<WallReference>()));
	}

	[Fact]
	public void TheInputStateFollowsThePointerAndKeys()
	{
		SketchStructure sketch = Sketch();
		InputState input = sketch.input;

		// The press happens with the pointer at (100, 100). clickStart is true only on the frame
		// of the press.
		Scene.Run("mouse 100 100", "frame", "press", "frame");
		Assert.True(input.clickStart && input.clickDown);
		Assert.Equal(new Vector3(100, 100, 0), input.clickStartScreenPosition);
		Assert.False(input.wasClickStartOverUI);

		Scene.Run("mouse 120 100", "frame");
		Assert.False(input.clickStart);
		// Moving to (120, 100) gives a screen delta of (20, 0, 0). The world delta must match
		// GetWorldClickPosition at both points, and the world point stays on y 0.
		Assert.Equal(new Vector3(20, 0, 0), input.deltaScreenPosition);
		Assert.Equal(2f / 30f, input.clickDownTime, 4);
		Assert.Equal(sketch.GetWorldClickPosition(new Vector3(120, 100)) - sketch.GetWorldClickPosition(new Vector3(100, 100)), input.deltaWorldPosition);
		Assert.Equal(0f, input.clickCurrentWorldPosition.y, 4);
		Assert.True(input.didDrag);

		// On release, clickEnd and didDrag both hold for that frame. The next frame, which has a
		// LeftShift key step, clears didDrag and reports the multi-select key for one frame only.
		Scene.Run("release", "frame");
		Assert.True(input.clickEnd && input.didDrag);
		Assert.Equal(new Vector3(120, 100, 0), input.clickUpScreenPosition);
		Scene.Run("key LeftShift", "frame");
		Assert.False(input.didDrag);
		Assert.True(input.onMultiSelectKey);
		Scene.Run("frame");
		Assert.False(input.onMultiSelectKey);

		// With the dimension edit view shown, a press at (960, 540) lands on it. The press is
		// marked as over UI, is not treated as a drag, and is first hit in the raycast results.
		CameraController.self.dimensionsPanel.SetActive(true);
		CameraController.self.dimensionEditHandler.dimensionEditView.SetActive(true);
		Scene.Run("mouse 960 540", "press", "frame");
		Assert.Equal(new Vector3(960, 540, 0), input.clickStartScreenPosition);
		Assert.False(input.didDrag);
		Assert.True(input.wasClickStartOverUI && input.wasClickDownOverUI);
		Assert.Equal("DimensionEditView", input.clickStartRaycastResults[0].gameObject.name);
	}

	[Fact]
	public void RoomsAddedRenamedOrChangedInTheSketchAreShownAgain()
	{
		SketchStructure sketch = Sketch();
		Storey ground = CameraController.self.currentStorey;
		ArchRoom kitchen = ground.GetComponentInChildren<ArchRoom>();

		// A room is added only through addedRooms. On the next frame its reference, its 2D view, a
		// selectable and a label must all exist.
		ArchRoom office = ArchRoom.Create(ground, "Office", 50);
		office.outline = new System.Collections.Generic.List<Vector3> { new Vector3(0, 0, 3), new Vector3(2, 0, 3), new Vector3(2, 0, 5), new Vector3(0, 0, 5) };
		office.CreateFloor();
		sketch.addedRooms.Add(office);
		Scene.Run("frame");
		Assert.Equal(new[] { "Kitchen", "Office" }, sketch.rooms.Select(r => r.archRoom.roomName));
		Assert.NotNull(sketch.roomHolder.transform.Find("RoomRef_Office/Room2D_Office"));
		Assert.Equal(2, sketch.selectables.Count(s => s.entity.GetComponent<RoomReference>() != null));
		Assert.Equal(new[] { "Kitchen", "Office" }, sketch.roomLabels.Select(l => l.GetComponent<TextMeshPro>().text));

		// Moving kitchen corner 2 from (4, 0, 3) to (4, 0, 4) makes a trapezoid of 4 × (3 + 4) / 2
		// = 14. Flagging the floor in modified3Ds must refresh the name, the area label and the
		// mesh.
		kitchen.roomName = "Dining";
		kitchen.outline[2] = new Vector3(4, 0, 4);
		kitchen.CreateFloor();
		sketch.modified3Ds.Add(kitchen.floorObj);
		Scene.Run("frame");
		Assert.Equal("Dining", sketch.roomLabels[0].GetComponent<TextMeshPro>().text);
		Assert.Equal("14.00 m²", sketch.metricLabels[0].GetComponentInChildren<TextMeshPro>().text);
		Assert.Contains(new Vector3(4, 0, 4), sketch.rooms[0].view2D.visible.GetComponent<MeshFilter>().mesh.vertices);

		// While zooming at orthographic size 8, every room label is expected at font size 4.
		sketch.camera.orthographicSize = 8f;
		sketch.zoomPanState.isZooming = true;
		Scene.Run("frame");
		Assert.All(sketch.roomLabels, l => Assert.Equal(4f, l.GetComponent<TextMeshPro>().fontSize));
	}

	[Fact]
	public void ARoomViewFlaggedWithoutItsRoomReferenceFails()
	{
		SketchStructure sketch = Sketch();
		// With the room references cleared, a floor flagged as modified has no view to match. The
		// frame must log the Invalid Use Case exception.
		sketch.rooms.Clear();
		sketch.modified3Ds.Add(CameraController.self.currentStorey.GetComponentInChildren<ArchRoom>().floorObj);
		Scene.Run("frame");
		Assert.Contains(Scene.logs, l => l.StartsWith("Exception: Exception: Invalid Use Case"));
	}

	/// <summary>
	/// Uses a looser tolerance than the tests in the other test class, 1e-3, with values printed to
	/// three places.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected.ToString("f3") + ", got " + actual.ToString("f3"));
	}

	/// <summary>
	/// Fails at once if the counts differ, then compares the points pair by pair.
	/// </summary>
	static void Near(System.Collections.Generic.IList<Vector3> expected, System.Collections.Generic.IList<Vector3> actual)
	{
		Assert.Equal(expected.Count, actual.Count);
		for (int i = 0; i < expected.Count; i++)
			Near(expected[i], actual[i]);
	}

	/// <summary>
	/// Reads a private VectorLine field of PanelDraw by name. GetField gives null for a missing
	/// name, so a renamed field makes this throw.
	/// </summary>
	static Vectrosity.VectorLine Drawn(PanelDraw draw, string line)
	{
		return (Vectrosity.VectorLine)typeof(PanelDraw).GetField(line, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(draw);
	}

	[Fact]
	public void DoorsAreDrawnInThePlanOpenAndFollowTheirDoor()
	{
		SketchStructure sketch = Sketch();
		DoorReference door = sketch.doors[0];
		Assert.Equal("DoorRef_0", door.name);
		Assert.NotNull(door.transform.Find("DoorOpening"));
		// The architrave is drawn 0.14 wide from x 0.2 to 0.13.
		Assert.Equal(0.14f, door.architraveView2D.lineWidth, 4);
		Near(new Vector3(0.2f, 0, 0), door.architraveView2D.points3[0]);
		Near(new Vector3(0.13f, 0, 0), door.architraveView2D.points3[1]);
		Assert.Equal(4, door.doorJams2D.points3.Count);
		// The door itself is closed, yet the plan draws its leaf open.
		Assert.Equal(0f, door.door.openAngle);
		PanelDraw panel = door.panels.Single();
		float sin = Mathf.Sin(40f * Mathf.Deg2Rad), cos = Mathf.Cos(40f * Mathf.Deg2Rad);
		// With the hinge at (1.1, 0, 0) and the closed leaf offset (−0.9, 0.02), turning it 40
		// degrees gives x = 1.1 + 0.02 sin − 0.9 cos and z = 0.02 cos + 0.9 sin. The swing arc
		// ends back at the closed tip, x 0.2.
		Near(new Vector3(1.1f + 0.02f * sin - 0.9f * cos, 0, 0.02f * cos + 0.9f * sin), Drawn(panel, "leaf").points3[1]);
		Near(new Vector3(0.2f, 0, 0), Drawn(panel, "swing").points3.Last());

		// Swinging left must put the leaf at negative z. With one architrave side disabled, its
		// two points meet. A depth of 0.05 on the other side widens the line to 0.2.
		door.door.swingLeft = true;
		door.door.opening.arch[0].isEnabled = false;
		door.door.opening.arch[1].depth = 0.05f;
		sketch.modified3Ds.Add(door.door.gameObject);
		Scene.Run("frame");
		Assert.True(Drawn(door.panels.Single(), "leaf").points3[1].z < 0f);
		Assert.Equal(0.2f, door.architraveView2D.lineWidth, 4);
		Near(door.architraveView2D.points3[0], door.architraveView2D.points3[1]);

		foreach (string type in new[] { "Garage", "SlideCavity", "BifoldCentral", "Double" })
		{
			door = Sketch(false, Files.Hall(type, false)).doors[0];
			if (type == "Garage")
			{
				// A garage door is drawn as a closed rectangle with a dash texture. Its panels are
				// hidden and it is expected as CameraController.door.
				Near(new[] { new Vector3(1, 0, 0), new Vector3(2.6f, 0, 0), new Vector3(2.6f, 0, 1.6f), new Vector3(1, 0, 1.6f), new Vector3(1, 0, 0) }, door.line.points3);
				Assert.All(door.panels, p => Assert.False(p.gameObject.activeSelf));
				Assert.Same(door.door, CameraController.door);
				Assert.Equal("dash", CreateDoorRepresentations.GenerateGarageDoorRepresentation(door.door).texture.name);
			}
			else if (type == "SlideCavity")
				Near(new[] { new Vector3(1, 0.35f, 0), new Vector3(-0.6f, 0.35f, 0) }, door.line.points3);
			else if (type == "BifoldCentral")
				Assert.Equal("Opening", door.openingView2D.texture.name);
			else
				Assert.Equal(new[] { -1f, 1f }, door.panels.Select(p => Mathf.Sign(Drawn(p, "swing").points3.Last().x - 1.8f)));
		}
	}

	[Fact]
	public void AHalfOpenSliderIsDrawnWhereItsLeafIs()
	{
		DoorReference slider = Sketch(false, Files.Hall("SlideCavity", false)).doors[0];
		Door door = slider.door;
		Vectrosity.VectorLine leaf = Drawn(slider.panels.Single(), "leaf");
		// Moved to its open slide ratio, the leaf line's midpoint must sit 0.02 off the panel's
		// position, and its far end must pass x 1.
		door.SetAngleCB(door.openSlideRatio, true);
		Near(door.GetComponentInChildren<Panel>().transform.position + new Vector3(0, 0, 0.02f), (leaf.points3[0] + leaf.points3[1]) / 2f);
		Assert.True(leaf.points3[1].x < 1f);
	}

	[Fact]
	public void ADoorSwingingFromAWallAlongZMeetsAWindowInItsPath()
	{
		// Property lines shared by both walls in the inline layout below: 2.4 high, 0.1 thick.
		string wall = "startHeight 2.4\nendHeight 2.4\nthickness 0.1\nisThicknessLocked False\nisHeightLocked False\nautoReachCeiling False\nreachesCeiling True\narcHeight 0\nrefs Plaster\n";
		// A door between 0.2 and 1.1 on a wall along z at x 0 opens toward a window in a short
		// wall at x −0.6. That wall is nearer than the 0.9 leaf is long.
		Sketch(false, "version 27\nstorey 2048 1 Ground\nelevation 0\ngroup CurrentStorey\nwall 2048 2 Side\n" + wall + "startPt 0 0 0\nendPt 0 0 4\ngroup Openings\n"
			+ "door 2048 3 Door\nstartDist 0.2\nendDist 1.1\nbottom 0\ntop 2.1\ndoorType Single\nswingLeft False\nend\nwall 2048 4 Screen\n" + wall
			+ "startPt -0.6 0 0.5\nendPt -0.6 0 1.5\ngroup Openings\nwindow 2048 5 Window\nstartDist 0.4\nendDist 0.9\nbottom 0.5\ntop 2.1\nend\nend\n");
		Door door = CameraController.self.currentStorey.GetComponentInChildren<Door>();
		door.SetAngleCB(90f, false);
		Scene.Run("frame");
		Assert.True(door.GetComponentInChildren<Panel>().HasCollision);
	}

	[Fact]
	public void OpeningsAndWindowsAreDrawnAndFollowTheirOpening()
	{
		SketchStructure sketch = Sketch(false, Files.Openings);
		EmptyOpeningReference straight = sketch.openings[0], curved = sketch.openings[1];
		Assert.Equal("Opening_0", straight.line.name);
		// The straight opening lies on z −1 from x 1 to 2. The curved one follows 36 points on a
		// circle of radius 2 from (0, 0.05, 2) to (2, 0.05, 0).
		Near(new[] { new Vector3(1, 0, -1), new Vector3(2, 0, -1) }, straight.line.points3);
		Assert.Equal(new[] { 0.1f, 0.13f, 1f }, new[] { straight.line.lineWidth, straight.architraveLine.lineWidth, straight.line.textureScale });
		Assert.Equal(36, curved.line.points3.Count);
		Near(new Vector3(0, 0.05f, 2), curved.line.points3[0]);
		Near(new Vector3(2, 0.05f, 0), curved.line.points3.Last());
		Assert.All(curved.line.points3, p => Assert.Equal(2f, new Vector2(p.x, p.z).magnitude, 3));

		// After moving the opening to 2.5–3.5 and disabling arch[1], the redraw must move the
		// line. The architrave's right pair collapses to a single point.
		straight.opening.SetStart(2.5f);
		straight.opening.SetEnd(3.5f);
		straight.opening.arch[1].isEnabled = false;
		sketch.modified3Ds.Add(straight.opening.gameObject);
		Scene.Run("frame");
		Near(new[] { new Vector3(2.5f, 0, -1), new Vector3(3.5f, 0, -1) }, straight.line.points3);
		Near(new[] { new Vector3(2.5f, 0, -1), new Vector3(2.43f, 0, -1), new Vector3(3.5f, 0, -1), new Vector3(3.5f, 0, -1) }, straight.architraveLine.points3);

		sketch = Sketch();
		WindowReference window = sketch.windows.Single();
		// Moving the window end to 3.9 must give two sashes after two frames. The redraw still
		// leaves exactly one WindowView.
		Assert.Equal(new[] { "Opening", "Glass", "Sashes" }, window.transform.Find("WindowView").Cast<Transform>().Select(t => t.name));
		window.window.opening.SetEnd(3.9f);
		sketch.modified3Ds.Add(window.window.gameObject);
		Scene.Run("frame 2");
		Assert.Equal(2, window.window.sashCount);
		Assert.Single(window.transform.Cast<Transform>(), t => t.name == "WindowView");
	}

	[Fact]
	public void ALowCeilingIsShadedUntilTheRoomGoes()
	{
		// Writes the preference file into a fresh data folder before starting with data, so the
		// sketch reads it when it opens.
		System.IO.File.WriteAllText(System.IO.Path.Combine(Scene.NewDataFolder(), "SketchPreference.json"), Files.Prefs(3f, ""));
		Scene.StartWithData();
		Scene.Run("frame");
		Assert.True(Scene.Open("house", Files.House));
		CameraController.self.SetSketchActive(true);
		Scene.Run("frame");
		SketchStructure sketch = MainSystem.sketch.structure;
		ArchRoom kitchen = CameraController.self.currentStorey.GetComponentInChildren<ArchRoom>();
		// The kitchen's shade is one quad under LowHeadHeight, drawn with the shared low-ceiling
		// material.
		MeshFilter shade = sketch.globalHolder.transform.Find("LowHeadHeight/LowHeadHeight-Kitchen").GetComponent<MeshFilter>();
		Assert.Equal(6, shade.sharedMesh.triangles.Length);
		Assert.Same(HighlightFinalize.lowCeilingMaterial, shade.GetComponent<MeshRenderer>().sharedMaterial);

		// Moving a corner must update the shade mesh. Destroying the room must destroy it and
		// empty proceduralViews after two frames.
		kitchen.outline[2] = new Vector3(5, 0, 3);
		kitchen.CreateFloor();
		sketch.modified3Ds.Add(kitchen.floorObj);
		Scene.Run("frame");
		Assert.Contains(new Vector3(5, 0, 3), shade.sharedMesh.vertices);

		Object.Destroy(kitchen.gameObject);
		Scene.Run("frame 2");
		Assert.True(shade == null);
		Assert.Empty(sketch.proceduralViews);
	}

	[Fact]
	public void AClickedRoomShowsItsDimensionsWhichAPressOnALabelKeepsAndAClickOnNothingTakesAway()
	{
		SketchStructure sketch = Sketch();
		RoomReference kitchen = sketch.rooms[0];
		Vector3 start = kitchen.archRoom.GetValidStartPtOfDimensions();
		SelectionTests.Click(sketch, 2, 2);
		Assert.Equal(new[] { kitchen.GetSelectable() }, sketch.selectedObjects);

		// Selecting the room builds one RoomDimensions. The vertical line runs from z 0.55 to 3,
		// so its label reads 3 − 0.55 = 2.45m next to the 4.00m width.
		RoomDimensions dimensions = sketch.roomDimensions.Single();
		LineWidget h = dimensions.horizontalLineWidget, v = dimensions.verticalLineWidget;
		Near(new[] { new Vector3(0, 0, start.z), new Vector3(4, 0, start.z) }, new[] { h.start, h.end });
		Near(new[] { new Vector3(0.25f, 0, 0.55f), new Vector3(0.25f, 0, 3) }, new[] { v.start, v.end });
		Near(new Vector3(4, 0.05f, 0.3f), h.collider.size);
		Assert.Equal(new[] { "4.00m", "2.45m" }, sketch.dimensionGroup.dimensions.Select(d => d.text.text));
		Assert.Contains(h, sketch.widgets);

		Vector3 label = sketch.dimensionGroup.dimensions[0].transform.position;
		Vector3 to = sketch.camera.unityCamera.WorldToScreenPoint(new Vector3(2, 0, start.z + 1));
		// A press on the width label keeps the selection and the same widgets. Dragging one unit
		// in z moves the line and saves the new position on the room.
		Scene.Run($"mouse {label.x} {label.y}", "frame", "press", "frame");
		Assert.Equal(new[] { kitchen.GetSelectable() }, sketch.selectedObjects);
		Assert.Same(dimensions, sketch.roomDimensions.Single());
		Scene.Run($"mouse {to.x} {to.y}", "frame", "release", "frame");
		Assert.Same(dimensions, sketch.roomDimensions.Single());
		Near(new Vector3(0, 0, start.z + 1), h.start);
		Assert.Equal(start.z + 1, kitchen.archRoom.hLineLastSavedPos.z, 4);

		// A click on empty space clears the selection, the room dimensions and the labels, and
		// destroys the line widget.
		SelectionTests.Click(sketch, -2, 2);
		Scene.Run("frame 2");
		Assert.Empty(sketch.selectedObjects);
		Assert.Empty(sketch.roomDimensions);
		Assert.Empty(sketch.dimensionGroup.dimensions);
		Assert.True(h == null);
	}

	[Fact]
	public void AClickOnAnOpeningsHandleShowsItsLengthUntilItIsDeselected()
	{
		SketchStructure sketch = Sketch();
		Opening window = sketch.windows[0].window.opening;
		// The window runs from 2.5 to 3.5 along x, so its handle label reads 1.00m and sits at the
		// screen point of (3, 0, 0).
		SelectionTests.Click(sketch, 3, 0);
		Dimension2D label = sketch.dimensionGroup.dimensions.Single();
		Assert.Equal("1.00m", label.text.text);
		Vector3 centre = sketch.camera.unityCamera.WorldToScreenPoint(new Vector3(3, 0, 0));
		Near(new Vector3(centre.x, centre.y, 0), label.transform.position);

		// Moving the end to 3.7 updates the same label to 1.20m on the next frame.
		window.SetEnd(3.7f);
		Scene.Run("frame");
		Assert.Equal("1.20m", label.text.text);
		// After this click the window's entity is still the selection, but the length label is
		// gone.
		SelectionTests.Click(sketch, -2, 2);
		Assert.Equal(new[] { sketch.windows[0].entity.GetSelectable() }, sketch.selectedObjects);
		Assert.Empty(sketch.dimensionGroup.dimensions);
	}
}
