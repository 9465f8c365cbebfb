/*
 * Runs two sketch-mode checks on the house. The first places a newly created opening on the wall
 * nearest a faked click-start point, using SetCreatedOpeningWall. The second checks that a press
 * beginning over the interface clears the selection, except when shift is held or the view is on
 * the OSK layer.
 */
using UnityEngine;
using Walkthrough2D;
using Walkthrough2D.Sketch;
using Xunit;

public class SketchNotesTests
{
	static SketchStructure Sketch()
	{
		Scene.Start();
		Assert.True(Scene.Open("house", Files.House));
		CameraController.self.SetSketchActive(true);
		Scene.Run("frame");
		return MainSystem.sketch.structure;
	}

	[Fact]
	public void AnOpeningBeingCreatedJoinsTheWallNearestWhereItWasDropped()
	{
		SketchStructure sketch = Sketch();
		Wall corridor = CameraController.self.currentStorey.firstWall.nextWall;
		Opening window = new GameObject("New window").AddComponent<Opening>();
		window.startDist = 1f;
		window.endDist = 2f;
		window.bottom = 1f;
		window.top = 2f;
		CameraController.self.openingHandler.createdOpening = window;
		// The click start is set directly in screen space, from world point (2, 0, 0.4), without
		// running any input. Generate reads it from there.
		sketch.input.clickStartScreenPosition = sketch.camera.unityCamera.WorldToScreenPoint(new Vector3(2f, 0f, 0.4f));

		new SetCreatedOpeningWall().Generate(sketch);

		Assert.Same(corridor, window.wall);
		Assert.Contains(window, corridor.openings);
		Assert.Same(corridor.transform, window.transform.parent);
		// The opening must land at (1, 1, 0.5) to within 1e-4, not at the dropped point.
		Assert.True((window.transform.position - new Vector3(1f, 1f, 0.5f)).magnitude < 1e-4f);
	}

	/// <summary>
	/// A stub that starts selected and records Show and Hide, so the test can see whether clearing
	/// hid it.
	/// </summary>
	class Selection : ISelect
	{
		public bool isSelected { get; private set; } = true;

		public void Show()
		{
			isSelected = true;
		}

		public void Hide()
		{
			isSelected = false;
		}
	}

	[Fact]
	public void ATouchThatStartsOverTheInterfaceClearsTheSelectionUnlessTheInterfaceIsExempt()
	{
		SketchStructure sketch = Sketch();
		Selection selection = new Selection();
		sketch.selectedObjects.Add(new Selectable(null) { select = selection });
		GameObject view = CameraController.self.dimensionEditHandler.dimensionEditView;
		CameraController.self.dimensionsPanel.SetActive(true);
		view.SetActive(true);

		// A press over the dimension edit view with left shift held keeps the selection.
		Scene.Run("mouse 100 100", "press", "frame", "key LeftShift", "release", "frame");
		Assert.Single(sketch.selectedObjects);

		// On the OSK layer the view is exempt, so a press over it also keeps the selection.
		view.layer = LayerMask.NameToLayer("OSK");
		Scene.Run("mouse 960 540", "press", "frame", "release", "frame");
		Assert.Single(sketch.selectedObjects);

		// Back on layer 0, a press at the last mouse position clears the selection and calls Hide
		// on the stub.
		view.layer = 0;
		Scene.Run("press", "frame");
		Assert.Empty(sketch.selectedObjects);
		Assert.False(selection.isSelected);
	}
}
