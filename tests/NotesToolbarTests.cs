/*
 * Drives the sketch view's toolbar and notes panel through scripted clicks, typing, drags and
 * frames, then checks the objects and data that result. Sketch prepares each run: it writes a
 * notes preference file, signs in, starts the scene with that data, opens the house and shows the
 * sketch. Notes come from three places: dragged out of the panel, loaded from note records in a
 * scene file, or saved and opened again. Placed notes are selected by clicking them and then
 * moved, turned, resized, copied, edited and deleted through their own handles and buttons.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Walkthrough2D;
using Walkthrough2D.Sketch;
using Xunit;

public class NotesToolbarTests
{
	/// <summary>
	/// Hierarchy paths used by GameObject.Find and by the scripted click, type and drag commands.
	/// </summary>
	const string Toolbar = "Main/Canvas/ToolbarPanel/Toolbar/";
	const string Panel = "Main/Canvas/RoomNotePanel/";

	/// <summary>
	/// Starts with two preset notes of type "Signs" in the preferences, opens the house and shows
	/// its ground floor's sketch.
	/// </summary>
	static Walkthrough2D.Sketch.SketchStructure Sketch(string file = null)
	{
		// The preference file is written into a fresh data folder before StartWithData, so the
		// scene starts with exactly these two Signs presets.
		File.WriteAllText(Path.Combine(Scene.NewDataFolder(), "SketchPreference.json"),
			@"{""Notes"":[{""NoteType"":""Signs"",""Notes"":[""Exit"",""Stairs""],""TextColour"":""#ffffff"",""BackgroundColour"":""#ff0000""}]}");
		Services.SignInService.SignIn(-1);
		Scene.StartWithData();
		Scene.Run("frame");
		Assert.True(Scene.Open("house", file ?? Files.House));
		CameraController.self.SetSketchActive(true);
		Scene.Run("frame");
		return MainSystem.sketch.structure;
	}

	/// <summary>
	/// Lists the names of the object's direct children in hierarchy order. GameObject.Find returns
	/// only active objects, so the object at the path must be showing.
	/// </summary>
	static string[] Names(string path)
	{
		return GameObject.Find(path).transform.Cast<Transform>().Select(t => t.name).ToArray();
	}

	/// <summary>
	/// Drags the panel's row at the path onto the screen point.
	/// </summary>
	static void DragRow(string path, Vector3 to)
	{
		// The row's transform position serves as the screen point to drag from.
		Vector3 from = GameObject.Find(path).transform.position;
		Scene.Run($"drag {path} {from.x} {from.y} {to.x} {to.y}");
	}

	static Vector3 Screen(W2DStructure view, Vector3 world)
	{
		// Converts a world point on the plan into the screen point that the mouse commands expect.
		return view.camera.unityCamera.WorldToScreenPoint(world);
	}

	[Fact]
	public void TheToolbarHasItsTenMenusAndOpeningOneClosesTheOthers()
	{
		Sketch();
		// Seven menus on the left and three on the right make the ten menus. The level menu lists
		// both storeys of the house and then its two actions.
		Assert.Equal(new[] { "Site", "Level", "Room", "Build", "Place Objects", "Photos", "Walk" }, Names(Toolbar + "LeftAnchor"));
		Assert.Equal(new[] { "Notes", "Bluetooth", "Settings" }, Names(Toolbar + "RightAnchor"));
		Assert.Equal("Sketch", global::Toolbar.modeMenu.transform.Find("TxtName").GetComponent<Text>().text);
		Assert.Equal(new[] { "Ground floor", "First floor", "Add Floor", "Manage Floor" }, global::Toolbar.levelMenu.dropDownMenuGO.GetComponentsInChildren<TextExtension>(true).Select(t => t.text));

		// Opening Level closes Site. Clicking Build while Level is open is expected to leave Build
		// unselected and Level still selected.
		Scene.Run("click " + Toolbar + "LeftAnchor/Site", "frame");
		Assert.True(global::Toolbar.siteMenu.IsSelected && global::Toolbar.siteMenu.dropDownMenuGO.activeSelf);
		Scene.Run("click " + Toolbar + "LeftAnchor/Level", "frame");
		Assert.False(global::Toolbar.siteMenu.IsSelected || global::Toolbar.siteMenu.dropDownMenuGO.activeSelf);
		Assert.True(global::Toolbar.levelMenu.IsSelected);
		Scene.Run("click " + Toolbar + "LeftAnchor/Build", "frame");
		Assert.False(global::Toolbar.buildMenu.IsSelected);
		Assert.True(global::Toolbar.levelMenu.IsSelected);
	}

	[Fact]
	public void TheNotesPanelAddsRenamesAndDeletesCustomNotesAndListsThePresets()
	{
		Sketch();
		Scene.Run("click " + Toolbar + "RightAnchor/Notes", "frame");
		Assert.Equal(new[] { "Notes", "Custom Notes" }, Names(Panel + "Tabs"));

		Scene.Run("click " + Panel + "Tabs/Custom Notes", "frame");
		string custom = Panel + "ContentPanel/Custom Notes/Content";
		// Two clicks on Add Note add two rows, each named "New Note", after the fixed Add Note and
		// Note List rows.
		Scene.Run("click " + custom + "/Add Note", "click " + custom + "/Add Note", "frame");
		Assert.Equal(new[] { "Add Note", "Note List", "New Note", "New Note" }, Names(custom));
		Assert.Equal(2, CameraController.self.customNotesButtons.Count);

		CustomNotesButtonObject first = CameraController.self.customNotesButtons[0];
		Scene.Run("click " + custom + "/New Note/Edit", "frame");
		// Find and the click commands resolve a path to the first object that matches, so "New
		// Note" here means the first of the two rows, which is the first button.
		string field = custom + "/New Note/Text/" + first.editField.name;
		Scene.Run("type \"" + field + "\" Kitchen", "click " + field + "/ConfirmButton", "frame");
		Assert.Equal("Kitchen", first.panelText.text);
		Assert.False(first.editField.activeSelf);
		// Typing "Hall" and leaving through ExitButton keeps the confirmed text "Kitchen".
		Scene.Run("click " + custom + "/New Note/Edit", "type \"" + field + "\" Hall", "click " + field + "/ExitButton", "frame");
		Assert.Equal("Kitchen", first.panelText.text);

		Scene.Run("click " + custom + "/New Note/Delete", "frame");
		Assert.Equal(new[] { "Add Note", "Note List", "New Note" }, Names(custom));
		Assert.Single(CameraController.self.customNotesButtons);

		Scene.Run("click " + Panel + "Tabs/Notes", "frame");
		string presets = Panel + "ContentPanel/Notes/Content";
		// The Notes tab lists each preset type as a header followed by its notes. Each note row's
		// drag handler carries the note text.
		Assert.Equal(new[] { "Note List", "Signs", "Exit", "Stairs" }, Names(presets));
		Assert.Equal("Stairs", GameObject.Find(presets + "/Stairs").GetComponent<PortalNoteDragHandler>().note);
		// Once the Notes tab is chosen, the custom tab's panel is inactive, so GameObject.Find
		// does not find it.
		Assert.False(GameObject.Find(custom.Replace("/Content", "")) != null);
	}

	[Fact]
	public void TheNotesPanelOpensOnScreenAndItsTabsCanBeChosenAgainAndAgain()
	{
		Sketch();
		Scene.Run("click " + Toolbar + "RightAnchor/Notes", "frame");
		RectTransform panel = (RectTransform)GameObject.Find(Panel.TrimEnd('/')).transform;
		// The panel's left and top edges come from its pivot and size: left = x − pivot.x × width,
		// top = y + (1 − pivot.y) × height. They are expected at 1920 − 400 − 20 = 1500 and 600 +
		// 70 + 75 = 745.
		float left = panel.position.x - panel.pivot.x * panel.sizeDelta.x, top = panel.position.y + (1 - panel.pivot.y) * panel.sizeDelta.y;
		Assert.Equal(new[] { 1920f - 400 - 20, 600f + 70 + 75 }, new[] { left, top });
		Assert.False(global::Toolbar.roomNoteMenu.dropDownMenuGO.activeSelf);

		string custom = Panel + "ContentPanel/Custom Notes/Content";
		string presets = Panel + "ContentPanel/Notes/Content";
		Scene.Run("click " + Panel + "Tabs/Custom Notes", "click " + custom + "/Add Note", "frame");
		CustomNotesButtonObject note = CameraController.self.customNotesButtons.Single();
		// Picks the tabs again in changing orders, including the same tab twice, before editing.
		// The rows and the renamed note must then appear as they would after a single pick.
		Scene.Run("click " + Panel + "Tabs/Notes", "click " + Panel + "Tabs/Notes", "click " + Panel + "Tabs/Custom Notes", "frame");
		Scene.Run("click " + Panel + "Tabs/Notes", "click " + Panel + "Tabs/Custom Notes", "frame", "click " + custom + "/New Note/Edit");
		Scene.Run("type \"" + custom + "/New Note/Text/" + note.editField.name + "\" Kitchen", "click " + custom + "/New Note/Text/" + note.editField.name + "/ConfirmButton");
		Scene.Run("click " + Panel + "Tabs/Notes", "frame");
		Assert.Equal(new[] { "Note List", "Signs", "Exit", "Stairs" }, Names(presets));
		Scene.Run("click " + Panel + "Tabs/Custom Notes", "frame");
		Assert.Equal(new[] { "Add Note", "Note List", "Kitchen" }, Names(custom));
	}

	[Fact]
	public void NotesDraggedFromThePanelLandWhereTheyAreDroppedOrGoOverTheInterface()
	{
		SketchStructure sketch = Sketch();
		string custom = Panel + "ContentPanel/Custom Notes/Content";
		string presets = Panel + "ContentPanel/Notes/Content";
		Scene.Run("click " + Toolbar + "RightAnchor/Notes", "click " + Panel + "Tabs/Custom Notes", "click " + custom + "/Add Note", "frame");

		// Every drop goes to the screen point of plan position (2,0,1.5). Placed notes are
		// expected at y = 1 above it.
		Vector3 drop = Screen(sketch, new Vector3(2, 0, 1.5f));
		DragRow(custom + "/New Note", drop);
		NoteReferences blank = sketch.customNoteReference.Values.Last();
		Assert.True(blank.gameObject.activeSelf);
		Assert.True(Vector3.Distance(new Vector3(2, 1, 1.5f), blank.gameObject.transform.position) < 0.01f);
		Assert.Equal("Enter Note...", blank.gameObject.GetComponentInChildren<TextMeshPro>().text);
		// The placed blank note shows "Enter Note..." in the text colour stored on its note
		// object, which is also the last entry of the scene's note list.
		Assert.True(ColorUtility.TryParseHtmlString(blank.sketchNoteObj.textColour, out Color textColour));
		Assert.Equal(textColour, blank.gameObject.GetComponentInChildren<TextMeshPro>().color);
		Assert.Same(blank.sketchNoteObj, CameraController.self.sketchNoteObjects.Last());

		Scene.Run("click " + Panel + "Tabs/Notes");
		DragRow(presets + "/Exit", drop);
		NoteReferences preset = sketch.portalNoteReference.Values.Last();
		Assert.True(Vector3.Distance(new Vector3(2, 1, 1.5f), preset.gameObject.transform.position) < 0.01f);
		Assert.Equal("Exit", preset.gameObject.GetComponentInChildren<TextMeshPro>().text);
		Assert.Equal("Signs", preset.sketchNoteObj.type);

		// Dropping over the toolbar adds no note: the preset references stay at one and the note
		// collection count stays the same.
		Vector3 toolbar = GameObject.Find(Toolbar.TrimEnd('/')).transform.position;
		int collected = SetBaseStructure.portalNoteCollections.Count;
		DragRow(presets + "/Stairs", toolbar);
		Assert.Single(sketch.portalNoteReference);
		Assert.Equal(collected, SetBaseStructure.portalNoteCollections.Count);

		// Dropping at the notes dropdown's position does place a note, and its content is
		// "Stairs".
		DragRow(presets + "/Stairs", global::Toolbar.roomNoteMenu.dropDownMenuGO.transform.position);
		Assert.True(sketch.portalNoteReference.Values.Last().gameObject.activeSelf);
		Assert.Equal("Stairs", CameraController.self.sketchNoteObjects.Last().content);
	}

	/// <summary>
	/// Scene-file note records, each a header line followed by one field per line. The first is a
	/// custom note at x 1, z 2, turned 30, and the second is the Exit sign at x 3, z 1.
	/// </summary>
	const string SavedNotes = @"note 2048 0 Note
isFromPortal False
type
bgColor #000000
textColour #d3d3d3
content Mind the step
x 1
z 2
angle 30
scale 3
note 2048 1 Note
isFromPortal True
type Signs
bgColor #ff0000
textColour #ffffff
content Exit
x 3
z 1
angle 0
scale 3
";

	[Fact]
	public void TheSketchBringsBackTheNotesOfTheScene()
	{
		SketchStructure sketch = Sketch(Files.House + SavedNotes);
		NoteReferences custom = sketch.customNoteReference.Values.Single();
		NoteReferences preset = sketch.portalNoteReference.Values.Single();
		// Loaded notes stand at their record's x and z, at y = 1. The angle becomes the turn about
		// Y, and both notes are registered as selectables touched through NoteTouch.
		Assert.Equal(new Vector3(1, 1, 2), custom.gameObject.transform.position);
		Assert.Equal(30f, custom.gameObject.transform.localEulerAngles.y, 3);
		Assert.Equal("Mind the step", custom.gameObject.GetComponentInChildren<TextMeshPro>().text);
		Assert.Equal(new Vector3(3, 1, 1), preset.gameObject.transform.position);
		Assert.Equal("Exit", preset.gameObject.GetComponentInChildren<TextMeshPro>().text);
		Assert.Equal(2, sketch.selectables.Count(s => s.touchable is NoteTouch));
	}

	[Fact]
	public void NotesAreSavedWithTheSceneAndComeBackWhenItIsOpened()
	{
		SketchStructure sketch = Sketch();
		string custom = Panel + "ContentPanel/Custom Notes/Content";
		Scene.Run("click " + Toolbar + "RightAnchor/Notes", "click " + Panel + "Tabs/Custom Notes", "click " + custom + "/Add Note", "frame");
		Vector3 drop = Screen(sketch, new Vector3(2, 0, 1.5f));
		DragRow(custom + "/New Note", drop);
		// A second drag of the same row over the toolbar places nothing, so exactly one custom
		// note is saved.
		DragRow(custom + "/New Note", GameObject.Find(Toolbar.TrimEnd('/')).transform.position);
		Assert.Single(sketch.customNoteReference);

		string path = CameraController.self.saveSceneController.SaveScene("noted");
		// The saved file stores the note's text as a content line.
		Assert.Contains("content Enter Note...", File.ReadAllText(path));
		CameraController.self.SetSketchActive(false);
		// Clearing the note list before loading means every note after the load comes from the
		// saved file.
		CameraController.self.sketchNoteObjects.Clear();
		Assert.True(CameraController.self.loadSceneController.LoadScene(path));
		CameraController.self.SetSketchActive(true);
		Scene.Run("frame");
		NoteReferences note = sketch.customNoteReference.Values.Single();
		Assert.True(Vector3.Distance(new Vector3(2, 1, 1.5f), note.gameObject.transform.position) < 0.01f);
		Assert.Equal("Enter Note...", note.gameObject.GetComponentInChildren<TextMeshPro>().text);
	}

	static void Click(W2DStructure view, Vector3 world)
	{
		Vector3 screen = Screen(view, world);
		// Moves the mouse, then presses and releases, with a frame after each step so the input
		// code sees each one on its own frame.
		Scene.Run($"mouse {screen.x} {screen.y}", "frame", "press", "frame", "release", "frame");
	}

	static void Drag(W2DStructure view, Vector3 from, Vector3 to)
	{
		Vector3 a = Screen(view, from), b = Screen(view, to);
		// Passes through the midpoint between the two points, with a frame there, so the drag is
		// seen moving before it ends.
		Scene.Run($"mouse {a.x} {a.y}", "frame", "press", "frame", $"mouse {(a.x + b.x) / 2} {(a.y + b.y) / 2}", "frame", $"mouse {b.x} {b.y}", "frame", "release", "frame");
	}

	static HandleWidget[] NoteHandles(SketchStructure sketch)
	{
		// Keeps only the handles whose LabelWidgetUpdater has a renderer set.
		return sketch.widgetHolder.GetComponentsInChildren<HandleWidget>().Where(h => h.GetComponent<LabelWidgetUpdater>().renderer != null).ToArray();
	}

	static string PathOf(Transform t)
	{
		// Builds the slash-joined path from the root, the form that the click and type commands
		// take.
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	static Transform Part(NoteReferences note, string name)
	{
		// Searches inactive children as well, so parts such as hidden buttons and fields are
		// found. First throws if no part has the name.
		return note.gameObject.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
	}

	/// <summary>
	/// The sketch with the saved custom note "Mind the step", selected.
	/// </summary>
	static NoteReferences SelectedNote(out SketchStructure sketch)
	{
		sketch = Sketch(Files.House + SavedNotes);
		NoteReferences note = sketch.customNoteReference.Values.Single();
		// Clicks the note's own position to select it. The extra frame lets the selection's
		// handles and buttons appear.
		Click(sketch, note.gameObject.transform.position);
		Scene.Run("frame");
		return note;
	}

	[Fact]
	public void ASelectedNoteShowsItsHandlesAndButtonsUntilATenthOfASecondAfterItIsLeft()
	{
		NoteReferences note = SelectedNote(out SketchStructure sketch);
		Assert.IsType<SelectNote>(sketch.selectedObjects.Single().select);
		Assert.Equal(new[] { WidgetType.Rotate, WidgetType.Move, WidgetType.Resize }, NoteHandles(sketch).Select(h => h.type));
		Assert.True(Part(note, "CopyNoteButton").gameObject.activeSelf && Part(note, "DeleteButton").gameObject.activeSelf);

		// Clicking empty plan at (-3,0,-3) clears the selection at once, but the buttons stay
		// until "frame 4" has run. Only then are they and the note handles gone.
		Click(sketch, new Vector3(-3, 0, -3));
		Assert.Empty(sketch.selectedObjects);
		Assert.True(Part(note, "CopyNoteButton").gameObject.activeSelf);
		Scene.Run("frame 4");
		Assert.False(Part(note, "CopyNoteButton").gameObject.activeSelf || Part(note, "DeleteButton").gameObject.activeSelf);
		Assert.Empty(NoteHandles(sketch));
	}

	[Fact]
	public void ANotesHandlesMoveTurnAndScaleIt()
	{
		NoteReferences note = SelectedNote(out SketchStructure sketch);
		Transform body = note.gameObject.transform;
		System.Func<WidgetType, Vector3> handle = type => NoteHandles(sketch).Single(h => h.type == type).go.transform.position;

		Vector3 move = handle(WidgetType.Move);
		// Dragging the move handle 1 along X takes the note from (1,1,2) to (2,1,2). The stored
		// ratio position holds x and z in its x and y.
		Drag(sketch, move, move + new Vector3(1, 0, 0));
		Assert.True(Vector3.Distance(new Vector3(2, 1, 2), body.position) < 0.02f);
		Assert.True(Vector3.Distance(new Vector3(2, 0, 2), new Vector3(note.sketchNoteObj.xformMeta.ratioPosition.x, 0, note.sketchNoteObj.xformMeta.ratioPosition.y)) < 0.02f);

		Vector3 centre = body.position, rotate = handle(WidgetType.Rotate) - centre;
		// The rotate handle's offset (x,z) goes to (z,−x), a quarter turn, which takes the note
		// from 30° to 120° about Y.
		Drag(sketch, centre + rotate, centre + new Vector3(rotate.z, 0, -rotate.x));
		Assert.Equal(120f, body.localEulerAngles.y, 0);

		Scene.Run("frame");
		Vector3 resize = handle(WidgetType.Resize) - centre;
		float size = body.localScale.x;
		// Dragging the resize handle out to twice its offset should double the body's local scale,
		// and note.scale is expected at 1.5.
		Drag(sketch, centre + resize, centre + resize * 2);
		Assert.Equal(1.5f, note.scale, 1);
		Assert.Equal(2 * size, body.localScale.x, 1);
	}

	[Fact]
	public void ANoteCanBeCopiedDeletedAndRewrittenOnThePlan()
	{
		NoteReferences note = SelectedNote(out SketchStructure sketch);
		// Copying adds a second custom note with the same text, so two non-portal notes are
		// counted.
		Scene.Run("click " + PathOf(Part(note, "CopyNoteButton")), "frame");
		NoteReferences copy = sketch.customNoteReference.Values.Last();
		Assert.NotSame(note, copy);
		Assert.Equal("Mind the step", copy.gameObject.GetComponentInChildren<TextMeshPro>().text);
		Assert.Equal(2, CameraController.self.sketchNoteObjects.Count(n => !n.isFromPortal));

		Scene.Run("click " + PathOf(Part(note, "EditButton")));
		string field = PathOf(Part(note, "InputField"));
		Scene.Run("type \"" + field + "\" Watch your head", "click " + field + "/TickButton", "frame");
		Assert.Equal("Watch your head", note.gameObject.GetComponentInChildren<TextMeshPro>().text);
		Assert.False(Part(note, "InputField").gameObject.activeSelf);

		// Deleting removes the note's Text child and takes the count back to one.
		Scene.Run("click " + PathOf(Part(note, "DeleteButton")), "frame");
		Assert.DoesNotContain(note.gameObject.GetComponentsInChildren<Transform>(true), t => t.name == "Text");
		Assert.Equal(1, CameraController.self.sketchNoteObjects.Count(n => !n.isFromPortal));
	}

	[Fact]
	public void AnEditedNoteKeepsItsSizeAndItsNewTextAfterSaveAndOpen()
	{
		NoteReferences note = SelectedNote(out SketchStructure sketch);
		Scene.Run("click " + PathOf(Part(note, "EditButton")));
		string field = PathOf(Part(note, "InputField"));
		Scene.Run("type \"" + field + "\" Watch your head", "click " + field + "/TickButton", "frame");
		// After the edit the text panel's x scale is expected at 15 × 0.5 + 3 = 10.5. The new text
		// "Watch your head" has 15 characters.
		Assert.Equal(15 * 0.5f + 3, Part(note, "TextPanel").localScale.x);
		Click(sketch, new Vector3(-3, 0, -3));
		Assert.Empty(sketch.selectedObjects);

		string path = CameraController.self.saveSceneController.SaveScene("edited");
		Assert.True(CameraController.self.loadSceneController.LoadScene(path));
		CameraController.self.SetSketchActive(true);
		Scene.Run("frame");
		Assert.Equal("Watch your head", sketch.customNoteReference.Values.Single().gameObject.GetComponentInChildren<TextMeshPro>().text);
	}

	[Fact]
	public void ANoteIsTouchedWithinItsShapeAlone()
	{
		SketchStructure sketch = Sketch(Files.House + SavedNotes);
		NoteReferences note = sketch.portalNoteReference.Values.Single();
		ITouchable touch = note.GetSelectable().touchable;
		Bounds shape = note.gameObject.GetMeshBounds();
		// A touch inside the mesh bounds, including on the max corner, counts. A point 0.01 past
		// it in X does not, and reading distance throws.
		Assert.True(touch.IsTouched(shape.center) && touch.IsTouched(shape.max));
		Assert.False(touch.IsTouched(shape.max + new Vector3(0.01f, 0, 0)));
		Assert.Throws<System.NotImplementedException>(() => touch.distance);
	}
}
