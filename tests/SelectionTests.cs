/*
 * Tests selection in the 2D sketch and preview views by feeding simulated mouse input through
 * Scene.Run and checking which selectables, handles and widgets result. Sketch builds the shared
 * fixture: it opens the flat, hangs a staircase with a collider under the current storey, switches
 * to sketch mode and returns the sketch structure. Click and Drag project ground-plane points to
 * screen points through the view's camera and run mouse, press and release commands, with a frame
 * after each step so the view handles them one at a time. Click and Handles are internal because
 * ToolbarMenuTests reuses them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Walkthrough2D;
using Walkthrough2D.Preview;
using Walkthrough2D.Sketch;
using Xunit;

public class SelectionTests
{
	/// <summary>
	/// Opens the flat, with stairs placed in room A, and shows the ground floor's sketch.
	/// </summary>
	static SketchStructure Sketch()
	{
		// The flat must be open before the staircase is built, because the staircase is parented
		// under the current storey.
		Scene.Start();
		Assert.True(Scene.Open("flat", Files.Flat));
		// ObjectInfo sits on the top object and the Stairs component two levels down, under
		// Flight. The 1×2×1 box at local (2, 0, 2) gives the clicks at (2, 2) something to hit.
		GameObject staircase = new GameObject("Staircase", typeof(ObjectInfo));
		staircase.transform.SetParent(CameraController.self.currentStorey.transform, false);
		staircase.transform.localPosition = new Vector3(2, 0, 2);
		GameObject flight = new GameObject("Flight");
		flight.transform.SetParent(staircase.transform, false);
		GameObject stairs = new GameObject("Stairs", typeof(Stairs), typeof(BoxCollider));
		stairs.transform.SetParent(flight.transform, false);
		stairs.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		// One frame runs after the switch so the sketch has processed it before its structure is
		// returned.
		CameraController.self.SetSketchActive(true);
		Scene.Run("frame");
		return MainSystem.sketch.structure;
	}

	internal static void Click(W2DStructure view, float x, float z)
	{
		// y is 0 because plan points lie on the ground plane.
		Vector3 screen = view.camera.unityCamera.WorldToScreenPoint(new Vector3(x, 0, z));
		// Each command gets its own frame, so hover, press and release reach the view on separate
		// frames.
		Scene.Run($"mouse {screen.x} {screen.y}", "frame", "press", "frame", "release", "frame");
	}

	static void Drag(W2DStructure view, Vector3 from, Vector3 to, System.Action whileDragging = null)
	{
		Camera camera = view.camera.unityCamera;
		Vector3 a = camera.WorldToScreenPoint(from), b = camera.WorldToScreenPoint(to);
		// The pointer stops at the midpoint before the end point, so the view sees movement over
		// two frames while the button is held. For example, a drag from screen (100, 100) to (300,
		// 100) passes through (200, 100).
		Scene.Run($"mouse {a.x} {a.y}", "frame", "press", "frame", $"mouse {(a.x + b.x) / 2} {(a.y + b.y) / 2}", "frame", $"mouse {b.x} {b.y}", "frame");
		// The callback runs before release, so a test can inspect or change state in the middle of
		// the drag.
		whileDragging?.Invoke();
		Scene.Run("release", "frame");
	}

	internal static HandleWidget[] Handles(W2DStructure view, WidgetType type)
	{
		// Only handles under widgetHolder are searched. GetComponentsInChildren without arguments
		// skips inactive objects, so hidden handles are not counted.
		return view.widgetHolder.GetComponentsInChildren<HandleWidget>().Where(h => h.type == type).ToArray();
	}

	[Fact]
	public void ASelectedWallHasAHandleAtEachJointThatMovesTheWallsThere()
	{
		SketchStructure sketch = Sketch();
		Wall south = CameraController.self.currentStorey.GetComponentsInChildren<Wall>().First(w => w.name == "South-A");
		Wall west = CameraController.self.currentStorey.GetComponentsInChildren<Wall>().First(w => w.name == "West");

		// (2, 0) is the middle of South-A, whose joints the next line expects at (0, 0) and (4,
		// 0).
		Click(sketch, 2, 0);
		Assert.Equal(new[] { "WallRef_South-A" }, sketch.selectedObjects.Select(s => s.entity.name));
		Assert.Equal(new[] { Vector3.zero, new Vector3(4, 0, 0) }, Handles(sketch, WidgetType.JointHandle).Select(h => h.go.transform.position));
		// (-1, 2) lies outside the flat, so the click lands on empty plan.
		Click(sketch, -1, 2);
		Assert.Empty(sketch.selectedObjects);
		Assert.Empty(Handles(sketch, WidgetType.JointHandle));

		Click(sketch, 2, 0);
		// The handles are captured before the drag so the test can check that they survive it.
		// handles[0] is the joint at the origin.
		HandleWidget[] handles = Handles(sketch, WidgetType.JointHandle);
		// The selection is cleared while the joint is still being dragged. The move must stay in
		// progress, and the captured handles must still be active after release.
		Drag(sketch, Vector3.zero, new Vector3(0, 0, -1), () =>
		{
			sketch.ClearSelectedObjects();
			Assert.True(WallJoint.isMoving);
		});
		Assert.False(WallJoint.isMoving);
		Assert.All(handles, h => Assert.True(h.go.activeSelf));
		// Dragging the origin joint to (0, 0, -1) moves South-A's start, West's end and the handle
		// there, each to within 0.01.
		Assert.All(new[] { south.offsetStartPt, west.offsetEndPt, handles[0].go.transform.position }, p => Assert.True(Vector3.Distance(p, new Vector3(0, 0, -1)) < 0.01f));
		// The redrawn wall mesh must now reach z = -1, checked to one decimal place.
		Assert.Equal(-1f, sketch.walls.First(w => w.wall == south).wall2D.visible.GetComponent<MeshFilter>().mesh.bounds.min.z, 1);

		// Selected again, the wall shows its two handles in place of those kept through the drag.
		Click(sketch, 2, -0.5f);
		// The click at (2, -0.5) is the midpoint of South-A, which now runs from (0, -1) to (4,
		// 0). Exactly two joint handles means the ones kept through the drag were replaced, not
		// added to.
		Assert.Equal(2, Handles(sketch, WidgetType.JointHandle).Length);
	}

	[Fact]
	public void SelectedStairsShowTheRotationRingThatTurnsThem()
	{
		SketchStructure sketch = Sketch();
		RotationWidget ring = CameraController.self.rotationWidget;
		GameObject staircase = CameraController.self.currentStorey.transform.Find("Staircase").gameObject;

		Click(sketch, 2, 2);
		Assert.True(ring.gameObject.activeSelf);
		Assert.Same(staircase, CameraController.self.selected2DObj);
		Selectable stairs = sketch.selectedObjects.Single();

		// The history length is recorded so the test can check that the turn adds exactly one undo
		// entry.
		int undo = UndoAction.history.Count;
		// A turn of 95 degrees clockwise, which the placed object snaps to 90.
		Vector3 turned = new Vector3(2 + 0.4f * Mathf.Cos(-95 * Mathf.Deg2Rad), 0, 2 + 0.4f * Mathf.Sin(-95 * Mathf.Deg2Rad));
		// The drag starts 0.4 east of the staircase centre and ends at the same radius, 95°
		// clockwise. The ring must stay shown while dragging.
		Drag(sketch, new Vector3(2.4f, 0, 2), turned, () => Assert.True(ring.gameObject.activeSelf));
		Assert.Equal(90f, staircase.transform.eulerAngles.y, 2);
		// Turning must not move the staircase to another parent.
		Assert.Same(CameraController.self.currentStorey.transform, staircase.transform.parent);
		Assert.Equal(UndoType.RotateObject, UndoAction.history.Skip(undo).Single().type);
		Assert.Equal(new[] { stairs }, sketch.selectedObjects);

		// (2.3, 2) lies between the centre and the ring's grab point. Clicking there selects the
		// ring itself, while the stairs stay selected.
		Click(sketch, 2.3f, 2);
		Selectable ringSelection = sketch.selectedObjects.Single();
		Assert.IsType<SelectRotationWidget>(ringSelection.select);
		Assert.True(ring.gameObject.activeSelf && stairs.select.isSelected);

		// The first click on empty plan hands the selection back from the ring to the stairs. Only
		// a second click clears everything and hides the ring.
		Click(sketch, -1, 2);
		Assert.Equal(new[] { stairs }, sketch.selectedObjects);
		Assert.True(ring.gameObject.activeSelf);
		Click(sketch, -1, 2);
		Assert.False(ring.gameObject.activeSelf);
		Assert.Empty(sketch.selectedObjects);

		// A bare object with only a collider, given the ring directly through
		// Rotation2DWidget.Create.
		GameObject plain = new GameObject("Plain", typeof(BoxCollider));
		plain.transform.position = new Vector3(2, 0, 2);
		Rotation2DWidget.Create(sketch, ring, plain, null).Show();
		Drag(sketch, new Vector3(2.4f, 0, 2), turned);
		// The same 95° drag leaves this object at 95° rather than 90°, checked to whole degrees.
		Assert.Equal(95f, plain.transform.eulerAngles.y, 0);
	}

	[Fact]
	public void AnOpeningsHandleTakesItsPlaceInTheSelectionAndGivesItBack()
	{
		SketchStructure sketch = Sketch();
		// The door's move handle is the one at x = 4.
		HandleWidget doorHandle = Handles(sketch, WidgetType.Move).Single(h => h.go.transform.position.x == 4f);
		DoorReference door = sketch.doors.Single();

		Click(sketch, doorHandle.go.transform.position.x, doorHandle.go.transform.position.z);
		Assert.Equal(new[] { doorHandle.GetSelectable() }, sketch.selectedObjects);
		Assert.IsType<SelectOpeningWidget>(doorHandle.GetSelectable().select);

		// A click at (6, 2), away from the handle, gives the selection back to the door's own
		// entity.
		Click(sketch, 6, 2);
		Assert.Equal(new[] { door.entity.GetSelectable() }, sketch.selectedObjects);
	}

	[Fact]
	public void PickingAnotherStaircaseOrOpeningHandleSelectsItInPlaceOfTheFirst()
	{
		Sketch();
		// A second staircase is placed at (6, 2). Sketch mode is then turned off and on so the
		// sketch is built again with it included.
		PlacedObject.Create("Stairs/Straight Stairs", CameraController.self.currentStorey.transform).PlaceAt(new Vector3(6, 0, 2));
		CameraController.self.SetSketchActive(false);
		CameraController.self.SetSketchActive(true);
		Scene.Run("frame");
		// The structure is fetched again after the sketch is reactivated.
		SketchStructure sketch = MainSystem.sketch.structure;
		Click(sketch, 2, 2);
		Click(sketch, 6, 2);
		Assert.Equal("Straight Stairs", CameraController.self.selected2DObj.name);
		Assert.True(CameraController.self.rotationWidget.gameObject.activeSelf);

		Click(sketch, 4, 1.45f);
		// After the click at (4, 1.45), the test expects exactly one move handle on the line z =
		// 0. The click at (5.5, 0) must then select it in place of the earlier selection.
		HandleWidget window = Handles(sketch, WidgetType.Move).Single(h => h.go.transform.position.z == 0f);
		Click(sketch, 5.5f, 0);
		Assert.Equal(new[] { window.GetSelectable() }, sketch.selectedObjects);
	}

	[Fact]
	public void DraggingAJointRedrawsTheDoorInItsWall()
	{
		SketchStructure sketch = Sketch();
		DoorReference door = sketch.doors.Single();
		// A click at (4, 3) selects the wall there, and its joint at (4, 4) is then dragged one
		// unit west.
		Click(sketch, 4, 3);
		Drag(sketch, new Vector3(4, 0, 4), new Vector3(3, 0, 4));
		Vector3 start = door.opening.GetWorldStartPt(), drawn = door.architraveView2D.points3[0];
		// The opening's start must move off x = 4, and the first drawn architrave point must match
		// it in x and z.
		Assert.True(start.x < 3.9f);
		Assert.Equal(new Vector2(start.x, start.z), new Vector2(drawn.x, drawn.z));
	}

	[Fact]
	public void ClickingAJointHandleSelectsItBesideItsWall()
	{
		SketchStructure sketch = Sketch();
		Click(sketch, 2, 0);
		Selectable wall = sketch.selectedObjects.Single();
		// The last joint handle is the one at (4, 0), following the order checked in the first
		// test.
		HandleWidget handle = Handles(sketch, WidgetType.JointHandle).Last();

		Click(sketch, 4, 0);
		Assert.Equal(new[] { handle.GetSelectable() }, sketch.selectedObjects);
		Assert.True(wall.select.isSelected && handle.go.activeSelf);

		Click(sketch, -1, 2);
		// An extra frame runs before the test checks that the handles are gone.
		Scene.Run("frame");
		Assert.Empty(sketch.selectedObjects);
		Assert.False(wall.select.isSelected);
		Assert.Empty(Handles(sketch, WidgetType.JointHandle));
	}

	[Fact]
	public void APreviewImageHasHandlesThatMoveTurnAndScaleItAndKeepWhereItIs()
	{
		// A preference file naming one watermark, "logo", is written into a fresh data folder
		// before StartWithData, so the preview loads it. Its image is a resource PNG embedded as a
		// base64 data URI.
		string png = System.Convert.ToBase64String(File.ReadAllBytes(Path.Combine(Resources.folder, "Minimap", "dash.png")));
		File.WriteAllText(Path.Combine(Scene.NewDataFolder(), "SketchPreference.json"),
			@"{""ImagesAndWatermarks"":[{""Type"":""Watermark"",""Filename"":""logo"",""ImageData"":""data:image/png;base64," + png + @"""}]}");
		Services.SignInService.SignIn(-1);
		Scene.StartWithData();
		Scene.Run("frame");
		Assert.True(Scene.Open("flat", Files.Flat));
		CameraController.self.SetPreviewActive(true, false);
		Scene.Run("frame");
		PreviewStructure preview = CameraController.self.preview.structure;
		ImageReference image = preview.imgReference["logo"];
		// The scale only takes effect after UpdatePosition.
		image.scale = 2f;
		image.UpdatePosition();
		Vector3 centre = image.transform.position;

		Click(preview, centre.x, centre.z);
		Scene.Run("frame");
		Assert.Equal(new[] { "logo" }, preview.selectedObjects.Select(s => s.entity.name));
		HandleWidget[] handles = preview.widgets.OfType<HandleWidget>().ToArray();
		// The handles come in the order Rotate, Move, Resize. The Move handle sits one unit south
		// of the image centre.
		Assert.Equal(new[] { WidgetType.Rotate, WidgetType.Move, WidgetType.Resize }, handles.Select(h => h.type));
		Assert.Equal(centre + new Vector3(0, 0, -1), handles[1].go.transform.position);

		// Dragging the resize handle to centre + (2, 0, -2) doubles the scale from 2 to 4. The new
		// value must also reach the controller's copy of the image.
		Drag(preview, handles[2].go.transform.position, centre + new Vector3(2, 0, -2));
		Assert.Equal(4f, image.scale, 3);
		Assert.Equal(4f, CameraController.self.imageReference["logo"].scale, 3);

		// Moving one unit east must shift the image, and the controller's stored ratio position
		// must match the image's.
		Drag(preview, handles[1].go.transform.position, handles[1].go.transform.position + new Vector3(1, 0, 0));
		Assert.Equal(centre.x + 1, image.transform.position.x, 2);
		Assert.Equal(image.ratioPos, CameraController.self.imageReference["logo"].ratioPosition);

		// A click ten units south, away from the image, clears the selection. Unity's overloaded
		// == reports the destroyed handles as null.
		Click(preview, centre.x + 1, centre.z - 10);
		Scene.Run("frame");
		Assert.All(handles, h => Assert.True(h == null));
	}
}
