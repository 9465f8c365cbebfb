/*
 * Opens the flat, shows the Place Objects panel in the sketch or the aerial view, and drags
 * catalogue items from their rows to screen points worked out from that view's camera. The tests
 * then read the storey's openings and placed objects to check where a door, window or object
 * landed, how it was fitted into its wall, and that a save and load keep it. Others check the
 * panel's scrolling while dragging, a dropdown's arrows and the preview's room name field.
 * Openings are measured by startDist and endDist along their wall; positions are compared within 2
 * cm.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Walkthrough2D;
using Walkthrough2D.Preview;
using Xunit;

public class CatalogueTests
{
	/// <summary>
	/// Path prefix of the catalogue rows; each row is named after its item.
	/// </summary>
	const string List = "Main/Canvas/PlaceObjectsView/Content/";

	/// <summary>
	/// Opens the flat with the catalogue's panel shown, in the sketch or in the aerial view.
	/// </summary>
	static CameraController Open(bool sketch)
	{
		Scene.Start();
		Scene.Run("frame");
		Assert.True(Scene.Open("flat", Files.Flat));
		CameraController controller = CameraController.self;
		if (sketch)
			controller.SetSketchActive(true);
		else
			controller.AerialMode();
		// Clicking Place Objects opens the catalogue panel, whose rows are then found under List.
		Scene.Run("frame", "click Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Place Objects", "frame");
		return controller;
	}

	static void DragItem(string item, Vector3 to)
	{
		// The drag starts at the row's transform position, taken as a screen point, and ends at
		// to.
		Vector3 from = GameObject.Find(List + item).transform.position;
		Scene.Run($"drag {List + item} {from.x} {from.y} {to.x} {to.y}");
	}

	static Opening[] OpeningsOf(string wall)
	{
		// Single throws unless exactly one wall has the name.
		return CameraController.self.currentStorey.GetComponentsInChildren<Wall>().Single(w => w.name == wall).openings.ToArray();
	}

	[Fact]
	public void ItemsOfTheCatalogueDroppedOnTheSketchArePlacedWhereTheyFallAndShowAtOnce()
	{
		CameraController controller = Open(true);
		Walkthrough2D.Sketch.SketchStructure sketch = controller.sketch.structure;
		Camera camera = sketch.camera.unityCamera;
		// Children under the widget holder before any drop; each opening dropped adds one.
		int handles = sketch.widgetHolder.transform.childCount;
		// Dropped 0.3 m off South-A's line at x = 2, the door goes into that wall from 1.1 to 2.9,
		// a width of 1.8.
		DragItem("Double Door", camera.WorldToScreenPoint(new Vector3(2, 0, 0.3f)));
		Opening door = OpeningsOf("South-A").Single();
		Assert.Equal(Door.Type.Double, door.door.type);
		Assert.Equal(1.1f, door.startDist, 1);
		Assert.Equal(2.9f, door.endDist, 1);
		Assert.Contains(sketch.doors, d => d.door == door.door && d.panels.Length == 2);

		// Dropped by East, the window spans 0.8 to 3.2, 2.4 m, and is tagged Window; with the door
		// that makes two new handles.
		DragItem("Wide Window", camera.WorldToScreenPoint(new Vector3(7.7f, 0, 2)));
		Opening window = OpeningsOf("East").Single();
		Assert.Equal(0.8f, window.startDist, 2);
		Assert.Equal(3.2f, window.endDist, 2);
		Assert.Equal("Window", window.tag);
		Assert.Contains(sketch.windows, w => w.window == window.window);
		Assert.Equal(handles + 2, sketch.widgetHolder.transform.childCount);

		// Items that are not openings become PlacedObjects at the drop point; only the table shows
		// in object2D, with one mesh centred where it fell.
		DragItem("Straight Stairs", camera.WorldToScreenPoint(new Vector3(2, 0, 2)));
		DragItem("Table", camera.WorldToScreenPoint(new Vector3(6, 0, 2)));
		PlacedObject[] placed = controller.currentStorey.GetComponentsInChildren<PlacedObject>();
		Assert.Equal(new[] { "Straight Stairs", "Table" }, placed.Select(p => p.name));
		Assert.True(Vector3.Distance(new Vector3(2, 0, 2), placed[0].transform.position) < 0.02f);
		Assert.True(Vector3.Distance(new Vector3(6, 0, 2), placed[1].transform.position) < 0.02f);
		Assert.True(Vector3.Distance(new Vector3(6, 0, 2), sketch.object2D.Single().GetComponent<MeshFilter>().mesh.bounds.center) < 0.02f);
		// Once the drops are over, no drag is left in progress.
		Assert.False(controller.isDragAndDroppingObject);

		// Back over the toolbar, the dragged item is not placed.
		DragItem("Bed", new Vector3(960, 1045));
		Assert.Equal(2, controller.currentStorey.GetComponentsInChildren<PlacedObject>().Length);
		Assert.Null(controller.poController.dropRequest);

		ScrollRect list = GameObject.Find("Main/Canvas/PlaceObjectsView").GetComponent<ScrollRect>();
		Vector3 chair = GameObject.Find(List + "Chair").transform.position;
		float scrolled = list.verticalNormalizedPosition;
		// Dragging Chair 100 px down inside the list scrolls it by 0.25 and places nothing; Bed
		// dropped on the plan afterwards keeps the panel open.
		DragItem("Chair", chair - new Vector3(0, 100, 0));
		Assert.Equal(scrolled + 0.25f, list.verticalNormalizedPosition, 3);
		Assert.Equal(2, controller.currentStorey.GetComponentsInChildren<PlacedObject>().Length);
		DragItem("Bed", camera.WorldToScreenPoint(new Vector3(6, 0, 3)));
		Assert.True(GameObject.Find("Main/Canvas/PlaceObjectsView") != null);

		// Clicking Sofa makes it the drop request and marks its row selected; after that, the Bed
		// drop closes the panel.
		Scene.Run("click " + List + "Sofa");
		Assert.Equal("Furniture/Sofa", controller.poController.dropRequest);
		Assert.True(GameObject.Find(List + "Sofa").GetComponent<DragAndDropUI>().isSeleceted);
		DragItem("Bed", camera.WorldToScreenPoint(new Vector3(6, 0, 3)));
		Assert.True(GameObject.Find("Main/Canvas/PlaceObjectsView") == null);

		Vector3 stairs = camera.WorldToScreenPoint(new Vector3(2, 0, 2));
		// A click on the stairs' spot selects the placed stairs as the 2D object.
		Scene.Run($"mouse {stairs.x} {stairs.y}", "frame", "press", "frame", "release", "frame");
		Assert.Same(placed[0].gameObject, controller.selected2DObj);
	}

	[Fact]
	public void ItemsDroppedOnTheThreeDimensionalViewLandOnTheFloorOrInAWallAndAreSavedWithTheScene()
	{
		CameraController controller = Open(false);
		// In the aerial view the table lands on the floor at (3, 0, 2) and nothing is left
		// dragged; the door goes into South-A as in the sketch; the chair dropped over the toolbar
		// is not placed.
		DragItem("Table", controller.mCamera.WorldToScreenPoint(new Vector3(3, 0, 2)));
		PlacedObject table = controller.currentStorey.GetComponentsInChildren<PlacedObject>().Single();
		Assert.True(Vector3.Distance(new Vector3(3, 0, 2), table.transform.position) < 0.02f);
		Assert.Null(controller.draggedObject);
		DragItem("Double Door", controller.mCamera.WorldToScreenPoint(new Vector3(2, 0, 0.3f)));
		Assert.Equal(1.1f, OpeningsOf("South-A").Single().startDist, 1);
		DragItem("Chair", new Vector3(960, 1045));
		Assert.Single(controller.currentStorey.GetComponentsInChildren<PlacedObject>());

		// SaveScene gives the path LoadScene reads back; the reopened table keeps its path and
		// position, the door its type and end.
		string path = controller.saveSceneController.SaveScene("furnished");
		Assert.True(controller.loadSceneController.LoadScene(path));
		PlacedObject reopened = controller.currentStorey.GetComponentsInChildren<PlacedObject>().Single();
		Assert.Equal("Furniture/Table", reopened.path);
		Assert.True(Vector3.Distance(new Vector3(3, 0, 2), reopened.transform.position) < 0.02f);
		Opening door = OpeningsOf("South-A").Single();
		Assert.Equal(Door.Type.Double, door.door.type);
		Assert.Equal(2.9f, door.endDist, 1);
	}

	[Fact]
	public void ADroppedDoorOrWindowIsFittedInsideItsWallClearOfItsNeighboursOrNotPlaced()
	{
		// Each pass reopens the flat, so both views start from the same plan.
		foreach (bool sketch in new[] { true, false })
		{
			CameraController controller = Open(sketch);
			Camera camera = sketch ? controller.sketch.structure.camera.unityCamera : controller.mCamera;
			DragItem("Wide Window", camera.WorldToScreenPoint(new Vector3(7.7f, 0, 3.6f)));
			DragItem("Double Door", camera.WorldToScreenPoint(new Vector3(4.3f, 0, 2.8f)));
			DragItem("Single Door", camera.WorldToScreenPoint(new Vector3(4.3f, 0, 2f)));
			// Spans are read after a save and a reload, so they are the stored ones.
			Assert.True(controller.loadSceneController.LoadScene(controller.saveSceneController.SaveScene("fitted")));
			string Span(Opening o) => $"{o.startDist:0.00}-{o.endDist:0.00}";
			// East's window ends up 2.40 to 3.75, narrower than the 2.4 m it got when dropped at z
			// = 2; on Middle the doors end up 1.00 to 1.90 and 2.10 to 3.50, 0.2 m apart, and
			// nothing may log an exception.
			Assert.Equal("2.40-3.75", Span(OpeningsOf("East").Single()));
			Assert.Equal(new[] { "1.00-1.90", "2.10-3.50" }, OpeningsOf("Middle").Select(Span));
			Assert.DoesNotContain(Scene.logs, l => l.StartsWith("Exception"));
		}
	}

	[Fact]
	public void ADoorOrWindowDroppedOnAStoreyWithoutWallsIsNotPlaced()
	{
		foreach (bool sketch in new[] { true, false })
		{
			Scene.Start();
			Scene.Run("frame");
			Assert.True(Scene.Open("flat", Files.Flat));
			CameraController controller = CameraController.self;
			// nextAbove is the storey above the flat's; a door dropped at 960, 540 must place no
			// opening there and log no exception.
			controller.SetCurrentStorey(controller.currentStorey.nextAbove);
			if (sketch)
				controller.SetSketchActive(true);
			else
				controller.AerialMode();
			Scene.Run("frame", "click Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Place Objects", "frame");
			DragItem("Single Door", new Vector3(960, 540));
			Assert.Empty(controller.currentStorey.GetComponentsInChildren<Opening>());
			Assert.DoesNotContain(Scene.logs, l => l.StartsWith("Exception"));
		}
	}

	[Fact]
	public void ALongMenuShowsItsArrowsAndScrollsWhileOneIsHovered()
	{
		Open(true);
		string menu = "Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Site/DropDownMenu";
		Scene.Run("click Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Site", "frame");
		ScrollRect list = GameObject.Find(menu).GetComponent<ScrollRect>();
		// Opened at the top (1), the menu shows only its down arrow.
		Assert.Equal(1f, list.verticalNormalizedPosition);
		Assert.True(GameObject.Find(menu + "/ArrowUp") == null && GameObject.Find(menu + "/ArrowDown") != null);

		Vector3 down = GameObject.Find(menu + "/ArrowDown").transform.position;
		// Holding the mouse over the down arrow for 30 frames scrolls the list to between 0.05 and
		// 0.95 and brings up the up arrow; once the mouse leaves, five more frames leave the
		// position as it was.
		Scene.Run($"mouse {down.x} {down.y}", "frame 30");
		Assert.True(GameObject.Find(menu + "/ArrowDown").GetComponent<OnPointer>().mouseEnter);
		Assert.InRange(list.verticalNormalizedPosition, 0.05f, 0.95f);
		Assert.True(GameObject.Find(menu + "/ArrowUp") != null);
		float scrolled = list.verticalNormalizedPosition;
		Scene.Run("mouse 960 540", "frame 5");
		Assert.False(GameObject.Find(menu + "/ArrowDown").GetComponent<OnPointer>().mouseEnter);
		Assert.Equal(scrolled, list.verticalNormalizedPosition, 3);
	}

	[Fact]
	public void DraggingAListItemMovesItsList()
	{
		Open(true);
		ScrollRect list = GameObject.Find("Main/Canvas/PlaceObjectsView").GetComponent<ScrollRect>();
		GameObject oven = GameObject.Find(List + "Oven");
		// Without its DragAndDropUI the Oven row has no drag of its own, so the drag goes to the
		// list; Destroy takes effect at the end of the frame, hence the frame after it.
		Object.Destroy(oven.GetComponent<DragAndDropUI>());
		Scene.Run("frame");
		Vector3 from = oven.transform.position;
		// A 200 px drag upward moves the content up by 200 and puts the normalized position at
		// 0.5.
		Scene.Run($"drag {List}Oven {from.x} {from.y} {from.x} {from.y + 200}");
		Assert.Equal(0.5f, list.verticalNormalizedPosition, 3);
		Assert.Equal(200f, ((RectTransform)list.content).anchoredPosition.y, 1);
	}

	[Fact]
	public void TheRoomNameFieldOfThePreviewWidensWithItsText()
	{
		Scene.Start();
		Scene.Run("frame");
		Assert.True(Scene.Open("house", Files.House));
		CameraController.self.SetPreviewActive(true, false);
		Scene.Run("frame");
		PreviewStructure preview = CameraController.self.preview.structure;
		// Single over all storeys' labels: exactly one must belong to a room named Kitchen.
		RoomLabel kitchen = preview.storeyStructures.SelectMany(s => s.roomLabels).Single(l => l.room.roomName == "Kitchen");
		Vector3 label = preview.camera.unityCamera.WorldToScreenPoint(kitchen.transform.position);
		// Clicking the label opens the room label settings with their name field.
		Scene.Run($"mouse {label.x} {label.y}", "frame", "press", "frame", "release", "frame 2");

		DraggableInputField field = preview.roomlabelSetting.nameField;
		Assert.Equal("Kitchen", field.editInputField.inputField.text);
		// Width before typing; typing the longer name must widen the field and rename the room,
		// and the field stays on the Preview layer.
		float narrow = field.draggableInputFieldRect.sizeDelta.x;
		Scene.Run("type Main/Canvas/" + field.draggableTransform.name + "/InputField Kitchen and dining room", "frame");
		Assert.True(field.draggableInputFieldRect.sizeDelta.x > narrow);
		Assert.Equal("Kitchen and dining room", kitchen.room.roomName);
		Assert.Equal(LayerMask.NameToLayer("Preview"), field.draggableTransform.gameObject.layer);
	}
}
