using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Walkthrough2D;
using Walkthrough2D.Preview;
using Xunit;

public class CatalogueTests
{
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
		Scene.Run("frame", "click Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Place Objects");
		return controller;
	}

	static void DragItem(string item, Vector3 to)
	{
		Vector3 from = GameObject.Find(List + item).transform.position;
		Scene.Run($"drag {List + item} {from.x} {from.y} {to.x} {to.y}");
	}

	static Opening[] OpeningsOf(string wall)
	{
		return CameraController.self.currentStorey.GetComponentsInChildren<Wall>().Single(w => w.name == wall).openings.ToArray();
	}

	[Fact]
	public void ItemsOfTheCatalogueDroppedOnTheSketchArePlacedWhereTheyFall()
	{
		CameraController controller = Open(true);
		Camera camera = controller.sketch.structure.camera.unityCamera;
		DragItem("Single Door", camera.WorldToScreenPoint(new Vector3(2, 0, 0.3f)));
		Opening door = OpeningsOf("South-A").Single();
		Assert.True(door.isDoor && door.door != null);
		Assert.Equal(1.55f, door.startDist, 1);
		Assert.Equal(2.45f, door.endDist, 1);

		DragItem("Window", camera.WorldToScreenPoint(new Vector3(7.7f, 0, 2)));
		Opening window = OpeningsOf("East").Single();
		Assert.True(window.window != null);
		Assert.Equal(1.4f, window.startDist, 1);

		DragItem("Straight Stairs", camera.WorldToScreenPoint(new Vector3(2, 0, 2)));
		DragItem("Table", camera.WorldToScreenPoint(new Vector3(6, 0, 2)));
		PlacedObject[] placed = controller.currentStorey.GetComponentsInChildren<PlacedObject>();
		Assert.Equal(new[] { "Straight Stairs", "Table" }, placed.Select(p => p.name));
		Assert.True(Vector3.Distance(new Vector3(2, 0, 2), placed[0].transform.position) < 0.02f);
		Assert.NotNull(placed[0].GetComponentInChildren<Stairs>());
		Assert.True(Vector3.Distance(new Vector3(6, 0, 2), placed[1].transform.position) < 0.02f);
		Assert.False(controller.isDragAndDroppingObject);

		ScrollRect list = GameObject.Find("Main/Canvas/PlaceObjectsView").GetComponent<ScrollRect>();
		Vector3 chair = GameObject.Find(List + "Chair").transform.position;
		DragItem("Chair", chair + new Vector3(0, 100, 0));
		Assert.Equal(0.75f, list.verticalNormalizedPosition, 3);
		Assert.Equal(2, controller.currentStorey.GetComponentsInChildren<PlacedObject>().Length);

		Scene.Run("click " + List + "Sofa");
		Assert.Equal("Furniture/Sofa", controller.poController.dropRequest);
		Assert.True(GameObject.Find(List + "Sofa").GetComponent<DragAndDropUI>().isSeleceted);
		DragItem("Bed", camera.WorldToScreenPoint(new Vector3(6, 0, 3)));
		Scene.Run("click " + List + "Bed");
		Assert.True(GameObject.Find("Main/Canvas/PlaceObjectsView") == null);
	}

	[Fact]
	public void AnItemDroppedOnTheThreeDimensionalViewLandsOnTheFloorAndIsSavedWithTheScene()
	{
		CameraController controller = Open(false);
		DragItem("Table", controller.mCamera.WorldToScreenPoint(new Vector3(3, 0, 2)));
		PlacedObject table = controller.currentStorey.GetComponentsInChildren<PlacedObject>().Single();
		Assert.True(Vector3.Distance(new Vector3(3, 0, 2), table.transform.position) < 0.02f);
		Assert.Null(controller.draggedObject);

		string path = controller.saveSceneController.SaveScene("furnished");
		Assert.True(controller.loadSceneController.LoadScene(path));
		PlacedObject reopened = controller.currentStorey.GetComponentsInChildren<PlacedObject>().Single();
		Assert.Equal("Furniture/Table", reopened.path);
		Assert.True(Vector3.Distance(new Vector3(3, 0, 2), reopened.transform.position) < 0.02f);
	}

	[Fact]
	public void ALongMenuShowsItsArrowsAndScrollsWhileOneIsHovered()
	{
		Open(true);
		string menu = "Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Site/DropDownMenu";
		Scene.Run("click Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/Site", "frame");
		ScrollRect list = GameObject.Find(menu).GetComponent<ScrollRect>();
		Assert.Equal(1f, list.verticalNormalizedPosition);
		Assert.True(GameObject.Find(menu + "/ArrowUp") == null && GameObject.Find(menu + "/ArrowDown") != null);

		Vector3 down = GameObject.Find(menu + "/ArrowDown").transform.position;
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
		Object.Destroy(oven.GetComponent<DragAndDropUI>());
		Scene.Run("frame");
		Vector3 from = oven.transform.position;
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
		RoomLabel kitchen = preview.storeyStructures.SelectMany(s => s.roomLabels).Single(l => l.room.roomName == "Kitchen");
		Vector3 label = preview.camera.unityCamera.WorldToScreenPoint(kitchen.transform.position);
		Scene.Run($"mouse {label.x} {label.y}", "frame", "press", "frame", "release", "frame 2");

		DraggableInputField field = preview.roomlabelSetting.nameField;
		Assert.Equal("Kitchen", field.editInputField.inputField.text);
		float narrow = field.draggableInputFieldRect.sizeDelta.x;
		Scene.Run("type Main/Canvas/" + field.draggableTransform.name + "/InputField Kitchen and dining room", "frame");
		Assert.True(field.draggableInputFieldRect.sizeDelta.x > narrow);
		Assert.Equal("Kitchen and dining room", kitchen.room.roomName);
		Assert.Equal(LayerMask.NameToLayer("Preview"), field.draggableTransform.gameObject.layer);
	}
}
