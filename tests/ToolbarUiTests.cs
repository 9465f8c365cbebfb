/*
 * Exercises door panels, panel discovery and catalogue drag-and-drop in a live scene, with
 * Scene.Start called by the constructor before every test. The door tests open a saved layout,
 * take the first opening of the storey's first wall as the door, and drive it with SetAngleCB.
 * After that they check panel colliders, the rigidbody collision mode, collision flags and plan
 * geometry, running a frame wherever the result is settled by physics. The last test sends pointer
 * events in the order a real drag produces them and expects one placed object.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ToolbarUiTests
{
	public ToolbarUiTests()
	{
		Scene.Start();
	}

	/// <summary>
	/// Fails the test if the layout does not open. The door found is only the first opening of the
	/// first wall on the current storey.
	/// </summary>
	static Door OpenDoor(string file)
	{
		Assert.True(Scene.Open("doors", file));
		return CameraController.self.currentStorey.firstWall.openings[0].GetComponent<Door>();
	}

	/// <summary>
	/// Compares every component with a shared tolerance of 1e-4 and prints both vectors to four
	/// places when it fails.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected.ToString("f4") + ", got " + actual.ToString("f4"));
	}

	[Fact]
	public void DoorPanelsAreFoundWithTheirFoldDirectionsAndSetUpToSwing()
	{
		Door door = OpenDoor(Files.Hall("Bifold", false));
		Panel[] panels = door.GetComponentsInChildren<Panel>();
		Assert.Equal(2, panels.Length);
		Assert.Equal("PanelA2", panels[1].transform.parent.parent.name);
		BoxCollider first = panels[0].GetComponent<BoxCollider>(), second = panels[1].GetComponent<BoxCollider>();

		// While the bifold swings, its two panels are expected to have trigger colliders pushed
		// 0.0425 to opposite sides, with the rigidbody on continuous dynamic detection.
		door.SetAngleCB(30f, false);
		Near(new Vector3(-0.075f, 1.05f, 0.0425f), first.center);
		Near(new Vector3(0.56f, 1.89f, 0.025f), first.size);
		Assert.Equal(-0.0425f, second.center.z, 4);
		Assert.True(first.isTrigger);
		Assert.Equal(CollisionDetectionMode.ContinuousDynamic, door.GetComponent<Rigidbody>().collisionDetectionMode);
		// One frame later the first collider becomes solid and its centre moves back to the middle
		// of the leaf.
		Scene.Run("frame");
		Assert.False(first.isTrigger);
		Near(new Vector3(0f, 1.05f, 0f), first.center);

		// Closing the door again puts the offset back, and the rigidbody returns to discrete
		// detection.
		door.SetAngleCB(0f, false);
		Assert.Equal(-0.0425f, first.center.z, 4);
		Assert.Equal(CollisionDetectionMode.Discrete, door.GetComponent<Rigidbody>().collisionDetectionMode);

		// The flipped bifold layout mirrors the side, so its first panel now takes the negative
		// offset.
		door = OpenDoor(Files.Hall("Bifold", true));
		door.SetAngleCB(30f, false);
		Assert.Equal(-0.0425f, door.GetComponentInChildren<Panel>().GetComponent<BoxCollider>().center.z, 4);

		// A slider moved by 0.5 keeps one full-size trigger collider, 1.6 wide and 2.1 high.
		door = OpenDoor(Files.Hall("Slide", false));
		door.SetAngleCB(0.5f, false);
		BoxCollider slide = door.GetComponentInChildren<Panel>().GetComponent<BoxCollider>();
		Near(new Vector3(1.6f, 2.1f, 0.04f), slide.size);
		Assert.True(slide.isTrigger);
	}

	[Fact]
	public void APanelWithNothingOnItIsLogged()
	{
		// Builds root → prefixed panel node → Pivot → Leaf by hand, with no panel content on the
		// leaf, so SetupPanels finds nothing to keep and must log the error.
		GameObject root = new GameObject("Door");
		GameObject leaf = new GameObject("Leaf");
		leaf.transform.SetParent(new GameObject("Pivot").transform);
		leaf.transform.parent.SetParent(new GameObject(Door.GetPanelNamePrefix(0) + 1).transform);
		leaf.transform.parent.parent.SetParent(root.transform);

		PanelCollection collection = new PanelCollection();
		collection.SetupPanels(root.transform);

		Assert.Empty(collection.GetPanels());
		Assert.Contains("Error: NO PANEL ATTACHED!", Scene.logs);
	}

	[Fact]
	public void ASwingingDoorMeetsWallsDoorsWindowsAndObjectsButNotItsOwnWall()
	{
		// At 20 degrees the house door touches only its own wall, which does not count. At 90
		// degrees it reaches something else.
		Door door = OpenDoor(Files.House);
		Panel panel = door.GetComponentInChildren<Panel>();
		door.SetAngleCB(20f, false);
		Scene.Run("frame");
		Assert.False(panel.HasCollision);
		door.SetAngleCB(90f, false);
		Scene.Run("frame");
		Assert.True(panel.HasCollision);

		door = OpenDoor(Files.Hall("Single", false));
		panel = door.GetComponentInChildren<Panel>();
		// Opens the door to 45 degrees to find where the leaf will be, places an obstacle there,
		// and closes it again. It then asks for 45 degrees once more and runs a frame, so the
		// collision check sees the panel reach the obstacle.
		bool Swing(string tag, bool placedObject)
		{
			door.SetAngleCB(45f, true);
			GameObject obstacle = new GameObject("Obstacle");
			obstacle.tag = tag;
			obstacle.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
			if (placedObject)
				obstacle.AddComponent<ObjectInfo>();
			// The obstacle sits 1 up in the panel's local space, level with the middle of the
			// leaf.
			obstacle.transform.position = panel.transform.TransformPoint(new Vector3(0f, 1f, 0f));
			door.SetAngleCB(0f, true);
			door.SetAngleCB(45f, false);
			Scene.Run("frame");
			Object.DestroyImmediate(obstacle);
			return panel.HasCollision;
		}
		// Door and Window tags count, and so does any object with ObjectInfo. A plain untagged box
		// does not count.
		Assert.True(Swing("Door", false));
		Assert.True(Swing("Window", false));
		Assert.True(Swing("Untagged", true));
		Assert.False(Swing("Untagged", false));
	}

	[Fact]
	public void APanelGivesItsPlanLineAndThickness()
	{
		Door door = OpenDoor(Files.House);
		Panel panel = door.GetComponentInChildren<Panel>();

		// Closed, the hinge is at x 1.1 and the leaf runs to x 0.2, 0.02 off the wall line.
		panel.GetWorldEndPoints(out Vector3 start, out Vector3 end, out Vector3 hinge);
		Near(new Vector3(1.1f, 0f, 0f), hinge);
		Near(new Vector3(1.1f, 0f, 0.02f), start);
		Near(new Vector3(0.2f, 0f, 0.02f), end);

		// Turning 90 degrees rotates that 0.02 offset into x, so the leaf runs along z from 0 to
		// 0.9 at x 1.12.
		door.SetAngleCB(90f, true);
		panel.GetWorldEndPoints(out start, out end, out hinge);
		Near(new Vector3(1.12f, 0f, 0f), start);
		Near(new Vector3(1.12f, 0f, 0.9f), end);

		// At this scale factor the panel's thickness and the default thickness must be the same
		// value.
		CameraController.self.w2dScaleFactor = 10f;
		Assert.Equal(0.4f, panel.GetPanelThickness(), 4);
		Assert.Equal(0.4f, Panel.GetDefaultPanelThickness(), 4);
	}

	[Fact]
	public void ACatalogueItemDraggedOntoTheSketchIsDroppedWhenItsDragEndsAfterThePointerIsUp()
	{
		Assert.True(Scene.Open("flat", Files.Flat));
		CameraController controller = CameraController.self;
		controller.SetSketchActive(true);
		Scene.Run("frame", "click Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Place Objects", "frame");
		DragAndDropUI table = GameObject.Find("Main/Canvas/PlaceObjectsView/Content/Table").GetComponent<DragAndDropUI>();
		Vector3 to = controller.sketch.structure.camera.unityCamera.WorldToScreenPoint(new Vector3(6, 0, 2));

		// The drag starts at the catalogue button and ends at the screen point of world (6, 0, 2)
		// on the sketch.
		PointerEventData pointer = new PointerEventData(EventSystem.current) { position = table.transform.position };
		table.OnBeginDrag(pointer);
		Scene.Run($"mouse {to.x} {to.y}");
		pointer.position = to;
		table.OnDrag(pointer);
		// The pointer goes up before the drag ends. The drop must still place the object and clear
		// the drag flag.
		table.OnPointerUp(pointer);
		table.OnEndDrag(pointer);
		Assert.False(controller.isDragAndDroppingObject);
		Assert.Single(controller.currentStorey.GetComponentsInChildren<PlacedObject>());
	}
}
