/*
 * Drives the toolbar menus by clicking UI object paths, then checks the scene, controller and
 * labels that result. Open starts the program, opens the house and returns the controller, with
 * frames before and after opening. Choose opens a menu and clicks one of its items, and the
 * helpers Text, Items, Shown and NotificationTexts read UI state back. The tests run menu actions
 * in sequence, so each step depends on the state left by the one before.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Walkthrough2D;
using Walkthrough2D.Sketch;
using Xunit;

public class ToolbarMenuTests
{
	const string Left = "Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/";
	const string Right = "Main/Canvas/ToolbarPanel/Toolbar/RightAnchor/";

	static CameraController Open(string house = Files.House)
	{
		Scene.Start();
		Scene.Run("frame");
		Assert.True(Scene.Open("house", house));
		Scene.Run("frame");
		return CameraController.self;
	}

	/// <summary>
	/// Opens the menu and clicks its item.
	/// </summary>
	static void Choose(string menu, string item)
	{
		// Two frames run after the item click so the choice takes effect before anything is
		// checked.
		Scene.Run("click " + menu, "click " + menu + "/DropDownMenu/Content/" + item, "frame 2");
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<Text>().text;
	}

	static string[] Items(MenuHelper menu)
	{
		// Items are the names of the menu's content children, in their order.
		return menu.menuScroll.content.Cast<Transform>().Select(t => t.name).ToArray();
	}

	[Fact]
	public void TheSiteMenuMakesOpensAndSavesScenesAndLooksAfterTheWindow()
	{
		CameraController controller = Open();
		// The flat is written into the scenes folder so that Open lists it beside the house.
		File.WriteAllText(Path.Combine(CameraController.GetScenesFolder(), "flat.plan"), Files.Flat);

		Choose(Left + "Site", "New");
		Assert.Equal("Untitled", controller.sceneName);
		// New leaves a single empty storey with nothing above it.
		Assert.True(Storey.lowest.IsEmpty() && Storey.lowest.nextAbove == null);
		Assert.Equal("Untitled", Text("Main/Canvas/ToolbarPanel/Toolbar/SceneNamePanel/SceneName"));

		Choose(Left + "Site", "Open");
		// The open view lists one entry per scene, named after it, in alphabetical order.
		Assert.Equal(new[] { "flat", "house" }, GameObject.Find("Main/Canvas/OpenSceneView").transform.Cast<Transform>().Select(t => t.name));
		Scene.Run("click Main/Canvas/OpenSceneView/flat", "frame");
		Assert.Equal("flat", controller.sceneName);
		Assert.Equal(7, controller.currentStorey.GetComponentsInChildren<Wall>().Length);

		Choose(Left + "Site", "Save As");
		Scene.Run("type Main/Canvas/SaveAsView Mine", "frame");
		Assert.True(File.Exists(Path.Combine(CameraController.GetScenesFolder(), "Mine.plan")));
		Assert.Equal("Mine", Text("Main/Canvas/ToolbarPanel/Toolbar/SceneNamePanel/SceneName"));
		// The file is deleted and Save is then run without a dialog, to prove Save writes again
		// under the current name.
		File.Delete(Path.Combine(CameraController.GetScenesFolder(), "Mine.plan"));
		Choose(Left + "Site", "Save");
		Assert.True(File.Exists(Path.Combine(CameraController.GetScenesFolder(), "Mine.plan")));

		Choose(Left + "Site", "Edit Address");
		Scene.Run("type Main/Canvas/AddressView 12 High Street", "frame");
		Assert.Equal("12 High Street", MainSystem.addressProperty.address);

		// Windowed mode is forced first so the label starts as Maximise. The menu is reopened
		// after clicking so the label can be read again.
		Screen.fullScreen = false;
		string window = Left + "Site/DropDownMenu/Content/Maximise/HLGMenuItem/LEName/TxtName";
		Scene.Run("click " + Left + "Site");
		Assert.Equal("Maximise", Text(window));
		Scene.Run("click " + Left + "Site/DropDownMenu/Content/Maximise", "click " + Left + "Site");
		Assert.True(Screen.fullScreen);
		Assert.Equal("Minimise", Text(window));
		Screen.fullScreen = false;
		// Escape leaves full screen, and the label must return to Maximise.
		Scene.Run("key Escape", "frame");
		Assert.Equal("Maximise", Text(window));

		// Exit is run straight through Commands.Run. The test expects false from it and a pending
		// quit request.
		Assert.False(Commands.Run("click " + Left + "Site/DropDownMenu/Content/Exit", new StringWriter()));
		Assert.True(Application.isQuitRequested);
	}

	[Fact]
	public void TheStoreysIdsAndTheAddressComeBackAfterSaveAndOpen()
	{
		Open();
		Choose(Left + "Site", "Edit Address");
		Scene.Run("type Main/Canvas/AddressView 12 High Street", "frame");
		Choose(Left + "Site", "Save");
		Choose(Left + "Site", "New");
		// New resets the address to an empty string.
		Assert.Equal("", MainSystem.addressProperty.address);

		Choose(Left + "Site", "Open");
		Scene.Run("click Main/Canvas/OpenSceneView/house", "frame");
		// The storeys must keep their ids, 1 and 7, after a save and reopen.
		Assert.Equal(new[] { 1, 7 }, new[] { Storey.lowest.uniqueId, Storey.lowest.nextAbove.uniqueId });
		Assert.Equal("12 High Street", MainSystem.addressProperty.address);
	}

	[Fact]
	public void TheLevelMenuChoosesAddsRenamesAndDeletesStoreys()
	{
		CameraController controller = Open();
		Choose(Left + "Level", "First floor");
		Assert.Equal("First floor", controller.currentStorey.name);
		Assert.Equal("- First floor", Text("Main/Canvas/ToolbarPanel/Toolbar/SceneNamePanel/FloorName"));

		// Add Floor sits directly under DropDownMenu, not under Content. The new floor is named
		// Floor 3, and its elevation is the top of the current storey.
		Scene.Run("click " + Left + "Level", "click " + Left + "Level/DropDownMenu/Add Floor", "frame");
		Assert.Equal(new[] { "Ground floor", "First floor", "Floor 3" }, Items(Toolbar.levelMenu));
		Assert.Equal(controller.currentStorey.elevation + controller.currentStorey.ceilingHeight, Storey.lowest.nextAbove.nextAbove.elevation);

		// A floor is renamed by typing into its row in the manage view.
		Scene.Run("click " + Left + "Level", "click " + Left + "Level/DropDownMenu/Manage Floor", "type \"Main/Canvas/ManageFloorView/Floor 3\" Roof", "frame");
		Assert.Equal(new[] { "Ground floor", "First floor", "Roof" }, Items(Toolbar.levelMenu));
		// Deleting the current storey, First floor, falls back to Ground floor and updates the
		// floor label.
		Scene.Run("click Main/Canvas/ManageFloorView/First floor/Delete", "frame");
		Assert.Equal(new[] { "Ground floor", "Roof" }, Items(Toolbar.levelMenu));
		Assert.Equal("Ground floor", controller.currentStorey.name);
		Assert.Equal("- Ground floor", Text("Main/Canvas/ToolbarPanel/Toolbar/SceneNamePanel/FloorName"));
	}

	[Fact]
	public void TheRoomMenuChoosesARoomAndFollowsTheRoomsOfTheStorey()
	{
		CameraController controller = Open();
		Assert.Equal(new[] { "Kitchen" }, Items(Toolbar.roomMenu));
		Choose(Left + "Room", "Kitchen");
		Assert.Equal("Kitchen", controller.currentRoom.roomName);
		Assert.True(Toolbar.roomMenu.menuScroll.content.Find("Kitchen/Border").gameObject.activeSelf);

		// A new room with a 2 × 2 outline shows up in the room menu after one frame.
		ArchRoom office = ArchRoom.Create(controller.currentStorey, "Office", 50);
		office.outline = new System.Collections.Generic.List<Vector3> { new Vector3(0, 0, 3), new Vector3(2, 0, 3), new Vector3(2, 0, 5), new Vector3(0, 0, 5) };
		office.CreateFloor();
		Scene.Run("frame");
		Assert.Equal(new[] { "Kitchen", "Office" }, Items(Toolbar.roomMenu));
	}

	[Fact]
	public void TheModeMenuSwitchesFromOneModeToTheNext()
	{
		CameraController controller = Open();
		string mode = Left + "Walk";
		Choose(mode, "Sketch");
		Assert.True(controller.sketchMode && controller.modeStatus == (int)CModes.twodeeit);
		Assert.Equal("Sketch", Toolbar.modeMenu.transform.Find("TxtName").GetComponent<Text>().text);
		Choose(mode, "Area");
		Assert.True(!controller.sketchMode && controller.modeStatus == (int)CModes.area);
		Choose(mode, "Preview");
		// Each mode switch must deactivate the previous mode's structure.
		Assert.True(controller.modeStatus == (int)CModes.preview && !controller.areaController.structure.isActive);
		Choose(mode, "Aerial");
		Assert.True(controller.modeStatus == (int)CModes.aerial && !controller.preview.structure.isActive);
		// The aerial camera is pitched 45° and the bottom panel is absent.
		Assert.Equal(45f, controller.mCamera.transform.eulerAngles.x, 3);
		Assert.False(GameObject.Find("Main/Canvas/BottomUI/Panel") != null);
		Choose(mode, "Walk");
		Assert.Equal((int)CModes.walkthrough, controller.modeStatus);
		// Walk mode puts the camera 1.6 high.
		Assert.Equal(1.6f, controller.mCamera.transform.position.y, 3);
		Choose(mode, "VR");
		// With no headset connected, VR leaves the mode at walkthrough and shows a notification.
		Assert.Equal((int)CModes.walkthrough, controller.modeStatus);
		Assert.Contains("No headset is connected.", NotificationTexts());

		Choose(mode, "Preview");
		Assert.Equal((int)CModes.preview, controller.modeStatus);
		// On a new, empty storey, Aerial is refused: the mode stays at sketch and a message asks
		// for a wall.
		Choose(Left + "Site", "New");
		Choose(mode, "Sketch");
		Choose(mode, "Aerial");
		Assert.Equal((int)CModes.twodeeit, controller.modeStatus);
		Assert.Contains("Story is empty. Draw a wall first.", NotificationTexts());
	}

	[Fact]
	public void TheProgramStartsOnANewBuildingThatEveryModeAndTheLevelMenuTake()
	{
		Scene.Start();
		Assert.Equal("Untitled", Text("Main/Canvas/ToolbarPanel/Toolbar/SceneNamePanel/SceneName"));
		Assert.Equal("- Ground floor", Text("Main/Canvas/ToolbarPanel/Toolbar/SceneNamePanel/FloorName"));
		// A new untitled building must go through every mode and take a new floor without any
		// exception being logged.
		foreach (string mode in new[] { "Sketch", "Area", "Preview" })
			Choose(Left + "Walk", mode);
		Scene.Run("click " + Left + "Level", "click " + Left + "Level/DropDownMenu/Add Floor", "frame");
		Assert.Equal(new[] { "Ground floor", "Floor 2" }, Items(Toolbar.levelMenu));
		Assert.DoesNotContain(Scene.logs, l => l.StartsWith("Exception"));
	}

	static string[] NotificationTexts()
	{
		// Collects every TextMeshPro text under all roots, which is where notifications are shown.
		return EngineLoop.Roots().SelectMany(r => r.GetComponentsInChildren<TMPro.TextMeshProUGUI>()).Select(t => t.text).ToArray();
	}

	[Fact]
	public void SettingsPlaceObjectsAndBluetoothOpenWithTheirMenus()
	{
		CameraController controller = Open();
		Scene.Run("click " + Right + "Settings");
		// Opening Place Objects closes Settings, and a second click removes the Place Objects
		// view.
		Assert.True(controller.settings.isOpen);
		Scene.Run("click " + Left + "Place Objects");
		Assert.False(controller.settings.isOpen);
		Assert.True(GameObject.Find("Main/Canvas/PlaceObjectsView") != null);
		Scene.Run("click " + Left + "Place Objects");
		Assert.True(GameObject.Find("Main/Canvas/PlaceObjectsView") == null);

		Scene.Run("click " + Right + "Bluetooth");
		// Every image under the apex button, inactive ones included, must be red.
		Assert.All(Toolbar.bluetoothMenu.apexButton.GetComponentsInChildren<Image>(true), i => Assert.Equal(Color.red, i.color));
	}

	[Fact]
	public void TheMenuLabelsCollapseAndTheSceneNameShows()
	{
		Open();
		Toolbar.self.InitializeCollapsedToolbar();
		Assert.All(new[] { Toolbar.placeObjectsMenu, Toolbar.modeMenu, Toolbar.siteMenu }, m => Assert.True(m.transform.Find("TxtName").gameObject.activeSelf));
		// CollapseMenu(2) hides the Place Objects and mode labels and narrows the mode menu to 60.
		// The site menu keeps its label at 360 wide.
		Toolbar.self.CollapseMenu(2);
		Assert.False(Toolbar.placeObjectsMenu.transform.Find("TxtName").gameObject.activeSelf || Toolbar.modeMenu.transform.Find("TxtName").gameObject.activeSelf);
		Assert.Equal(60f, ((RectTransform)Toolbar.modeMenu.transform).sizeDelta.x);
		Assert.True(Toolbar.siteMenu.transform.Find("TxtName").gameObject.activeSelf);
		Assert.Equal(360f, ((RectTransform)Toolbar.siteMenu.transform).sizeDelta.x);

		Toolbar.self.SetSceneName("Cottage");
		Assert.Equal("Cottage", Text("Main/Canvas/ToolbarPanel/Toolbar/SceneNamePanel/SceneName"));
		Assert.Equal("- Ground floor", Text("Main/Canvas/ToolbarPanel/Toolbar/SceneNamePanel/FloorName"));
	}

	[Fact]
	public void AClickOutsideAnOpenMenuClosesIt()
	{
		CameraController controller = Open();
		controller.SetSketchActive(true);
		Scene.Run("frame", "click " + Left + "Site");
		Assert.True(Toolbar.siteMenu.IsSelected);
		// The click lands on the plan at (2, 0, 1), outside the menu.
		Vector3 plan = MainSystem.sketch.structure.camera.unityCamera.WorldToScreenPoint(new Vector3(2, 0, 1));
		Scene.Run($"mouse {plan.x} {plan.y}", "frame", "press", "frame", "release", "frame");
		Assert.False(Toolbar.siteMenu.IsSelected);
	}

	[Fact]
	public void AClickThatStartsOnADimensionLabelCountsAsOnThePlan()
	{
		CameraController controller = Open();
		controller.SetSketchActive(true);
		Scene.Run("frame");
		SketchStructure sketch = MainSystem.sketch.structure;
		BaseEntity entity = BaseEntity.Create();
		// A measure view on the first window creates the single dimension label used below.
		entity.AddComponent<MeasureView>().measurable = new OpeningMeasureable(sketch, new RawOpening(sketch.windows[0].window.opening));
		Vector3 label = sketch.dimensionGroup.dimensions.Single().transform.position;

		// The label's transform position is fed to the mouse directly as screen coordinates.
		Scene.Run($"mouse {label.x} {label.y}", "frame", "press", "frame");
		Assert.False(sketch.input.wasClickStartOverUI);
		Assert.NotNull(sketch.input.clickStartRaycastResults[0].gameObject.GetComponentInParent<Dimension2D>());
		// A later press at (960, 1045) must count as starting over the interface.
		Scene.Run("release", "frame", "mouse 960 1045", "frame", "press", "frame");
		Assert.True(sketch.input.wasClickStartOverUI);
	}

	static string[] Shown<T>(string holder = null) where T : Component
	{
		// Names are made distinct and sorted. The search covers all roots, or only the named
		// holder when one is given.
		return (holder == null ? EngineLoop.Roots() : new[] { GameObject.Find(holder) }).SelectMany(r => r.GetComponentsInChildren<T>()).Select(c => c.name).Distinct().OrderBy(n => n).ToArray();
	}

	[Fact]
	public void TheSketchAndTheAreaModeShowTheStoreyChosenAndLeaveNothingBehind()
	{
		// A placed Straight Stairs record is appended to the house text, on the ground floor at
		// (2, 2).
		CameraController controller = Open(Files.House + "placed 2048 9 Straight Stairs\npath Stairs/Straight Stairs\nstorey Ground floor\nx 2\nz 2\nangle 0\n");
		Choose(Left + "Walk", "Sketch");
		Choose(Left + "Level", "First floor");
		// First floor shows only the Bay wall. No rooms or handles from the ground floor may
		// remain.
		Assert.Equal(new[] { "WallRef_Bay" }, Shown<WallReference>("Walls"));
		Assert.Empty(Shown<RoomReference>().Concat(Shown<HandleWidget>()));
		Choose(Left + "Walk", "Aerial");
		// The aerial camera height is 2.7 + 1.2 + 20 = 23.9.
		Assert.Equal(2.7f + 1.2f + 20f, controller.mCamera.transform.position.y, 3);

		Choose(Left + "Walk", "Area");
		Choose(Left + "Level", "Ground floor");
		Assert.Equal(new[] { "WallRef_Corridor", "WallRef_South" }, Shown<WallReference>("Walls"));
		Assert.Equal(new[] { "RoomRef_Kitchen" }, Shown<RoomReference>());

		Choose(Left + "Walk", "Sketch");
		// The click at (3.5, 2.5) selects the kitchen and shows its dimensions. The mode round
		// trips that follow check that the sketch survives leaving with a selection and handles.
		SelectionTests.Click(MainSystem.sketch.structure, 3.5f, 2.5f);
		Assert.NotEmpty(MainSystem.sketch.structure.roomDimensions);
		Choose(Left + "Walk", "Aerial");
		Choose(Left + "Walk", "Sketch");
		Vector3 handle = SelectionTests.Handles(MainSystem.sketch.structure, WidgetType.Move)[0].go.transform.position;
		SelectionTests.Click(MainSystem.sketch.structure, handle.x, handle.z);
		Assert.NotEmpty(MainSystem.sketch.structure.selectedObjects);
		Choose(Left + "Walk", "Aerial");
		Choose(Left + "Walk", "Sketch");
		Scene.Run("click " + Left + "Level", "click " + Left + "Level/DropDownMenu/Add Floor", "frame");
		Choose(Left + "Level", "Floor 3");
		// The new Floor 3 shows no walls, rooms or handles.
		Assert.Empty(Shown<WallReference>("Walls").Concat(Shown<RoomReference>()).Concat(Shown<HandleWidget>()));
		Choose(Left + "Level", "Ground floor");
		Choose(Left + "Walk", "Aerial");
		// Leaving the sketch must leave no Stairs2D_ objects at the root.
		Assert.DoesNotContain(EngineLoop.Roots(), r => r.name.StartsWith("Stairs2D_"));
		Assert.DoesNotContain(Scene.logs, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void SiteOpenAndNewShowTheNewBuildingInTheModeShown()
	{
		// For each mode, Open must show the flat's seven walls and New must clear them, while the
		// mode label stays the same.
		foreach (string mode in new[] { "Sketch", "Area", "Preview" })
		{
			Open();
			File.WriteAllText(Path.Combine(CameraController.GetScenesFolder(), "flat.plan"), Files.Flat);
			Choose(Left + "Walk", mode);
			Choose(Left + "Site", "Open");
			Scene.Run("click Main/Canvas/OpenSceneView/flat", "frame");
			Assert.Equal(new[] { "East", "Middle", "North-A", "North-B", "South-A", "South-B", "West" }.Select(n => "WallRef_" + n), Shown<WallReference>());
			Choose(Left + "Site", "New");
			Assert.Empty(Shown<WallReference>().Concat(Shown<DoorReference>()).Concat(Shown<HandleWidget>()));
			Assert.Equal(mode, Toolbar.modeMenu.transform.Find("TxtName").GetComponent<Text>().text);
		}
	}
}
