/*
 * Tests for preview mode: how storeys are laid out, how the camera fits them, the property area
 * summary, captures and exports to files, layer choice, label toggles, renaming and the screenshot
 * helpers. Each test opens the flat through OpenFlat, which writes the modified area prefs, starts
 * on a 320x180 screen and puts every room into the first area group. ShowPreview then switches the
 * camera controller into preview and runs one frame, and results are read from the
 * PreviewStructure, the scene hierarchy, Scene.logs or the files written under the scenes folder.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Walkthrough2D;
using Walkthrough2D.AreaModule;
using Walkthrough2D.Preview;
using Xunit;

public class PreviewTests
{
	/// <summary>
	/// The area preferences with a second layer, "Gross", and the gross external area left out
	/// of the summary.
	/// </summary>
	static readonly string Prefs = Files.AreaPrefs
		.Replace(@"""LayerNames"":[", @"""GlobalSetting"":[{""GrossExternalArea"":""No""}],""LayerNames"":[")
		.Replace(@"]}]}", @"]},{""LayerName"":""Gross"",""AreaName"":[""Gross External""]}]}")
		.Replace(@"""TypeName"":""NIA"",", @"""TypeName"":""NIA"",""Stairs"":""Include"",");

	/// <summary>
	/// Panel prefixes click commands on the room label panel, and Left prefixes the toolbar's left
	/// anchor.
	/// </summary>
	const string Panel = "click Main/Canvas/RoomLabelSetting/";
	const string Left = "Main/Canvas/ToolbarPanel/Toolbar/LeftAnchor/";

	/// <summary>
	/// A third storey for the flat, a room whose plan is centred off the others'.
	/// </summary>
	const string Attic = "storey 2048 40 Attic\nelevation 5.4\ngroup CurrentStorey\nroom 2048 41 D\noutline 1 0 0 3 0 0 3 0 1 1 0 1\nend\n";

	/// <summary>
	/// Opens the flat, two storeys, with its three rooms in Net Internal, on a small screen so
	/// that captures stay small.
	/// </summary>
	static AreaGroup[] OpenFlat(string building = Files.Flat)
	{
		// Prefs and screen size have to be set before StartWithData, because start reads both.
		File.WriteAllText(Path.Combine(Scene.NewDataFolder(), "SketchPreference.json"), Prefs);
		Services.SignInService.SignIn(-1);
		Screen.width = 320;
		Screen.height = 180;
		Scene.StartWithData();
		Assert.True(Scene.Open("flat", building));
		Scene.Run("frame");
		AreaGroup[] groups = MainSystem.areaGroups.groups.ToArray();
		// Every room is put into the first group, Net Internal, so the preview has areas to
		// highlight and total.
		foreach (ArchRoom room in Rooms())
			room.SelectRelatedAreas(groups[0], false, true, false);
		return groups;
	}

	static ArchRoom[] Rooms()
	{
		// Collects every ArchRoom under all scene roots, across every storey.
		return EngineLoop.Roots().SelectMany(r => r.GetComponentsInChildren<ArchRoom>()).ToArray();
	}

	static PreviewStructure ShowPreview(bool animated = false)
	{
		// With animated true the preview enters by a transition instead of at once.
		CameraController.self.SetPreviewActive(true, animated);
		Scene.Run("frame");
		return CameraController.self.preview.structure;
	}

	static string[] Texts(Component root)
	{
		// Passing true also collects inactive texts, so rows that are hidden are read too.
		return root.GetComponentsInChildren<TextMeshProUGUI>(true).Select(t => t.text).ToArray();
	}

	[Fact]
	public void ThePreviewLaysOutEveryStoreyAndShowsItsPanelOnceTheTransitionEnds()
	{
		OpenFlat();
		PreviewStructure preview = ShowPreview(true);

		// During an animated transition the panel does not exist yet; it is created only once the
		// transition ends.
		Assert.True(preview.isTransitioning);
		Assert.Null(preview.roomlabelSetting);
		Assert.True(Scene.RunUntil(() => preview.roomlabelSetting != null));
		Assert.False(preview.isTransitioning);
		Assert.Equal(new[] { "First floor", "Ground floor" }, preview.storeyStructures.Select(s => s.target.name));
		Vector3[] slots = preview.storeyStructures.Select(s => s.storey.storeyPosition).ToArray();
		// The two storeys sit side by side at the same depth, more than 8 units apart in x.
		Assert.Equal(slots[0].z, slots[1].z, 3);
		Assert.True(slots[1].x - slots[0].x > 8f);
		Camera camera = preview.camera.unityCamera;
		// Every collider corner must project inside the 320x180 screen, which shows the camera fit
		// covers all storeys.
		foreach (Collider collider in preview.globalHolder.GetComponentsInChildren<Collider>())
		{
			foreach (Vector3 corner in new[] { collider.bounds.min, collider.bounds.max })
			{
				Vector3 screen = camera.WorldToScreenPoint(corner);
				Assert.InRange(screen.x, 0f, Screen.width);
				Assert.InRange(screen.y, 0f, Screen.height);
			}
		}

		RoomLabelSetting panel = preview.roomlabelSetting;
		// Leaving hides the panel, empties the storey list and removes the Preview-Holder root;
		// showing again reuses the same panel and rebuilds both storeys.
		CameraController.self.SetPreviewActive(false);
		Scene.Run("frame");
		Assert.False(panel.gameObject.activeSelf);
		Assert.Empty(preview.storeyStructures);
		Assert.DoesNotContain(EngineLoop.Roots(), r => r.name == "Preview-Holder");

		ShowPreview();
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal(new[] { "First floor", "Ground floor" }, preview.storeyStructures.Select(s => s.target.name));
	}

	[Fact]
	public void AChangeOfAspectRatioRefitsTheCameraOverItsTransition()
	{
		OpenFlat();
		ShowPreview();
		CameraController.self.SetPreviewActive(false);
		PreviewStructure preview = ShowPreview();
		float wide = preview.camera.orthographicSize;

		// With wantTransition the orthographic size moves over several frames: after 2 frames it
		// lies between the old value and the smaller value reached by frame 30 for the wider
		// screen.
		SetupPreviewLayout.wantTransition = true;
		Screen.width = 1080;
		Scene.Run("frame 2");
		float between = preview.camera.orthographicSize;
		Scene.Run("frame 30");
		float square = preview.camera.orthographicSize;
		Assert.True(square < between && between < wide);

		// Leaving the preview and then resizing must not log an exception.
		CameraController.self.SetPreviewActive(false);
		Scene.Run("frame");
		Screen.width = 320;
		Scene.Run("frame");
		Assert.DoesNotContain(Scene.logs, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void ThePropertyAreaSummaryAddsUpTheStoreysAndHidesTheRowsLeftOut()
	{
		OpenFlat();
		ShowPreview();
		SetupPropertyAreaValues summary = new SetupPropertyAreaValues();

		// Net internal area is the sum of the rooms' floor areas; gross internal is compared to
		// one decimal place and gross external must be larger.
		float net = Rooms().Sum(r => r.floorAreaMesh.area);
		Assert.Equal(net, summary.GetNetInternalArea(), 2);
		Assert.Equal(net + 3.9f * 0.1f, summary.GetGrossInternalArea(), 1);
		Assert.True(summary.GetGrossExternalArea() > summary.GetGrossInternalArea());

		SetupPropertyAreaValues.MonoPropertyAreaUIHandler handler = SetupPropertyAreaValues.MonoPropertyAreaUIHandler.instance;
		// The handler object is hidden, yet its layout group still holds the net value as text.
		Assert.False(handler.gameObject.activeSelf);
		Assert.Contains(net.ShowAsUnitSq(), Texts(handler.previewLayOutGroup));
		Transform aspect = CameraController.self.aspectRationHandler.transform;
		Assert.Equal(summary.GetGrossInternalArea().ShowAsUnitSq(), aspect.FindObject<Transform>("GrossInternalArea").Find("ValueText").GetComponent<UnityEngine.UI.Text>().text);
		// GrossExternalArea rows are scaled to zero because the prefs set GrossExternalArea to No,
		// while the NetInternalArea rows keep unit scale.
		Assert.All(aspect.FindObject<Transform>("GrossExternalArea").Cast<Transform>(), row => Assert.Equal(Vector3.zero, row.localScale));
		Assert.All(aspect.FindObject<Transform>("NetInternalArea").Cast<Transform>(), row => Assert.Equal(Vector3.one, row.localScale));
	}

	[Fact]
	public void ACaptureWritesTheImageBehindTheLoaderAndGoesBackToTheSketch()
	{
		OpenFlat();
		CameraController.self.SetSketchActive(true);
		Scene.Run("frame");
		PreviewController preview = CameraController.self.preview;

		// The loader appears one frame after the capture starts and disappears once it ends; the
		// JPG is exactly three times the 320-pixel screen width, and the mode goes back to the 2D
		// sketch.
		preview.Capture(CameraController.self.currentStorey.transform, true, false);
		Scene.Run("frame");
		Assert.True(GameObject.Find("Main/Canvas/Loader") != null);
		Assert.True(Scene.RunUntil(() => GameObject.Find("Main/Canvas/Loader") == null));

		Texture2D image = new Texture2D(1, 1);
		Assert.True(image.LoadImage(File.ReadAllBytes(Path.Combine(CameraController.GetScenesFolder(), "ScreenShot", "flat2D.jpg"))));
		Assert.Equal(3 * 320, image.width);
		Assert.Equal((int)CModes.twodeeit, CameraController.self.modeStatus);
		Assert.True(CameraController.self.sketchMode);
		Assert.False(preview.isCapturePreview);
	}

	[Fact]
	public void AnExportWritesAnImageForEachLayerAndTheSummaryOfTheAreas()
	{
		OpenFlat();
		ShowPreview();
		PreviewController preview = CameraController.self.preview;
		int finished = 0;
		// Counts completions, so the check below proves the callback ran exactly once.
		preview.OnExportPreviewFinished = () => finished++;

		preview.Export(CameraController.self.currentStorey.transform, true, false);
		Assert.True(preview.IsExporting);
		Assert.True(Scene.RunUntil(() => !preview.IsExporting));

		string folder = Path.Combine(CameraController.GetScenesFolder(), "Export", "flat");
		// One JSON summary plus one JPG per layer, Areas and Gross.
		Assert.Equal(new[] { "flat.json", "flatLayer0.jpg", "flatLayer1.jpg" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
		// Values are written with "N2" formatting; the Gross layer has no areas, so it reads
		// "0.00" with an empty name list.
		string net = Rooms().Sum(r => r.floorAreaMesh.area).ToString("N2");
		Assert.Equal(@"{""LayerNameCalculation"":[{""LayerName"":""Areas"",""LayerValue"":""" + net + @""",""AreaNames"":[""Net Internal""]},{""LayerName"":""Gross"",""LayerValue"":""0.00"",""AreaNames"":[]}],""AreaNameCalculation"":[{""AreaName"":""Net Internal"",""AreaValue"":""" + net + @"""}]}",
			File.ReadAllText(Path.Combine(folder, "flat.json")));
		Assert.Equal(1, finished);
		Assert.Equal((int)CModes.preview, CameraController.self.modeStatus);

		// After the rooms pass through SelectRelatedAreas again, a second export writes no summary
		// file.
		File.Delete(Path.Combine(folder, "flat.json"));
		foreach (ArchRoom room in Rooms())
			room.SelectRelatedAreas(MainSystem.areaGroups.groups[0], false, true, false);
		preview.Export(CameraController.self.currentStorey.transform, true, false);
		Assert.True(Scene.RunUntil(() => !preview.IsExporting));
		Assert.False(File.Exists(Path.Combine(folder, "flat.json")));
	}

	[Fact]
	public void TheAreasSummaryIsNotWrittenWhileThePreviewIsOnBehindAnotherView()
	{
		OpenFlat();
		CameraController.self.SetSketchActive(true);
		Scene.Run("frame");
		// The preview is shown behind the sketch view without a mode switch, and ExportJSON writes
		// nothing then.
		CameraController.self.preview.Show(CameraController.self.currentStorey.transform, true, false);
		Scene.Run("frame");

		JSONExporter.ExportJSON();
		Assert.False(File.Exists(Path.Combine(CameraController.GetScenesFolder(), "Export", "flat", "flat.json")));
	}

	[Fact]
	public void PlacedStairsCountInThePreviewsTableAndTheExportAsInTheAreaList()
	{
		// The NIA type includes stairs in these prefs, so the placed straight stairs add 2 to the
		// group's total beyond the room floors.
		AreaGroup net = OpenFlat(Files.Flat + "placed 2048 50 Straight Stairs\npath Stairs/Straight Stairs\nstorey Ground floor\nx 2\nz 2\nangle 0\n")[0];
		Assert.Equal(Rooms().Sum(r => r.floorAreaMesh.area) + 2f, net.totalArea, 2);
		PreviewStructure preview = ShowPreview();
		Scene.Run("frame");
		// The table's second text is the group total, and the exported summary holds the same
		// value.
		Assert.Equal(net.totalArea.ShowAsUnitSq(), Texts(preview.areaTable)[1]);

		CameraController.self.preview.Export(CameraController.self.currentStorey.transform, true, false);
		Assert.True(Scene.RunUntil(() => !CameraController.self.preview.IsExporting));
		Assert.Contains(@"""AreaValue"":""" + net.totalArea.ToString("N2"), File.ReadAllText(Path.Combine(CameraController.GetScenesFolder(), "Export", "flat", "flat.json")));
	}

	[Fact]
	public void ChoosingALayerShowsItsAreasOnEveryStoreyAndALayerWithoutAreasClearsThem()
	{
		OpenFlat();
		PreviewStructure preview = ShowPreview();
		Scene.Run("frame");

		string net = Rooms().Sum(r => r.floorAreaMesh.area).ShowAsUnitSq();
		Assert.True(preview.areaTable.gameObject.activeSelf);
		// The table reads the layer name and its total, then the area name and its total.
		Assert.Equal(new[] { "Areas", net, "Net Internal", net }, Texts(preview.areaTable));
		Assert.All(preview.storeyStructures, s => Assert.NotEqual(0, s.layers.highlightedAreas.holder.childCount));
		MeshRenderer highlight = preview.storeyStructures[0].layers.highlightedAreas.holder.GetComponentInChildren<MeshRenderer>();
		// Highlight meshes take the area type's fill colour and sit on the preview's assigned
		// render layer.
		Assert.Equal(MainSystem.areaGroups.groups[0].areaType.fillColor, highlight.sharedMaterial.color);
		Assert.Equal(preview.assignedLayer, highlight.gameObject.layer);
		MeshRenderer[] floors = preview.storeyStructures.SelectMany(s => s.layers.roomLayer.GetComponentsInChildren<MeshRenderer>()).ToArray();
		// One floor renderer per room, three in all, and each is disabled while the areas are
		// highlighted.
		Assert.Equal(3, floors.Length);
		Assert.All(floors, r => Assert.False(r.enabled));

		// Choosing Gross, which has no rooms, hides the table, clears the highlights on every
		// storey, enables the floors again and records the layer's name.
		Scene.Run(Panel + "Gross", "frame");
		Assert.False(preview.areaTable.gameObject.activeSelf);
		Assert.All(preview.storeyStructures, s => Assert.Equal(0, s.layers.highlightedAreas.holder.childCount));
		Assert.All(floors, r => Assert.True(r.enabled));
		Assert.Equal("Gross", MainSystem.areaGroups.previewLayerName);
	}

	[Fact]
	public void ThePanelsTogglesShowOrHideTheRoomNamesAndAreasOnEveryStorey()
	{
		OpenFlat();
		PreviewStructure preview = ShowPreview();
		RoomLabel[] labels = preview.storeyStructures.SelectMany(s => s.roomLabels).ToArray();
		Assert.Equal(3, labels.Length);

		// The first Room Names click hides the names and keeps only the metric area label.
		Scene.Run(Panel + "Room Names");
		Assert.All(labels, l => Assert.False(l.labelGO.activeSelf));
		Assert.All(labels, l => Assert.True(l.metricLabel.labelGO.activeSelf && !l.imperialLabel.labelGO.activeSelf));

		// With imperial measurement turned on, a second click shows the names again along with the
		// imperial label, which ends in " ft²".
		CameraController.self.showImperialMeasurement = true;
		Scene.Run(Panel + "Room Names");
		Assert.All(labels, l => Assert.True(l.labelGO.activeSelf && l.imperialLabel.labelGO.activeSelf));
		Assert.EndsWith(" ft²", labels[0].imperialLabel.GetComponentInChildren<TextMeshPro>().text);

		// Dimensions hides both the metric and the imperial area labels.
		Scene.Run(Panel + "Dimensions");
		Assert.All(labels, l => Assert.False(l.metricLabel.labelGO.activeSelf || l.imperialLabel.labelGO.activeSelf));
	}

	[Theory]
	[InlineData("Sketch")]
	[InlineData("Area")]
	public void AnExportFromAnotherModeWritesEveryLayerAndGoesBackToIt(string mode)
	{
		OpenFlat();
		// The mode is picked from the Walk dropdown; CapturePreviewMode then exports every layer
		// and goes back to that mode with the loader removed.
		Scene.Run("click " + Left + "Walk", "click " + Left + "Walk/DropDownMenu/Content/" + mode, "frame");
		int status = CameraController.self.modeStatus;

		CameraController.self.CapturePreviewMode(true, true);
		Assert.True(Scene.RunUntil(() => !CameraController.self.preview.IsExporting));

		string folder = Path.Combine(CameraController.GetScenesFolder(), "Export", "flat");
		Assert.Equal(new[] { "flat.json", "flatLayer0.jpg", "flatLayer1.jpg" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
		Assert.Equal(status, CameraController.self.modeStatus);
		Assert.True(GameObject.Find("Main/Canvas/Loader") == null);
	}

	[Fact]
	public void TheFloorNamesShareOneBaselineAndLeavingLeavesNothingAtTheRoot()
	{
		OpenFlat(Files.Flat + Attic);
		string[] roots = EngineLoop.Roots().Select(r => r.name).ToArray();
		PreviewStructure preview = ShowPreview();

		// Floor names on all three storeys share one z to three decimals, even though the attic's
		// plan is offset.
		float[] baselines = preview.storeyStructures.SelectMany(s => s.floorNameHolder.GetComponentsInChildren<Walkthrough2D.FloorName>()).Select(n => n.transform.position.z).ToArray();
		Assert.Equal(3, baselines.Length);
		Assert.All(baselines, z => Assert.Equal(baselines[0], z, 3));

		CameraController.self.SetPreviewActive(false);
		ShowPreview();
		CameraController.self.SetPreviewActive(false);
		Scene.Run("frame");
		// After entering and leaving twice, the roots are the same as before plus PreviewCanvas,
		// which stays behind.
		Assert.Equal(roots.Append("PreviewCanvas"), EngineLoop.Roots().Select(r => r.name));
	}

	[Fact]
	public void ARenameInThePreviewKeepsTheLabelsInPlaceAndTheRoomMenuFollows()
	{
		OpenFlat();
		PreviewStructure preview = ShowPreview();
		RoomLabel[] labels = preview.storeyStructures.SelectMany(s => s.roomLabels).ToArray();
		Vector3[] places = labels.Select(l => l.transform.position).ToArray();
		RoomLabel a = labels.Single(l => l.room.roomName == "A");
		Vector3 screen = preview.camera.unityCamera.WorldToScreenPoint(a.transform.position);
		// A press and release on label A opens the name field with its draggable placed exactly at
		// the click point.
		Scene.Run($"mouse {screen.x} {screen.y}", "frame", "press", "frame", "release", "frame 2");
		Transform field = preview.roomlabelSetting.nameField.draggableTransform;
		Assert.True((Vector2)field.position == new Vector2(screen.x, screen.y));

		// Renaming to Lounge moves no label, and the Room dropdown then lists Lounge, which
		// selects A's room.
		Scene.Run("type Main/Canvas/DraggableInputField(Clone)/InputField Lounge", "frame");
		Assert.All(labels.Zip(places), p => Assert.True(p.First.transform.position == p.Second));
		Scene.Run("click " + Left + "Room", "click " + Left + "Room/DropDownMenu/Content/Lounge", "frame");
		Assert.Same(a.room, CameraController.self.currentRoom);
	}

	[Fact]
	public void TheScreenshotHelpersCaptureAfterTheFrameAndBlendAnOverlay()
	{
		OpenFlat();
		Camera camera = CameraController.self.mCamera;
		camera.backgroundColor = Color.blue;
		int done = 0;
		// MultipleCapture runs after the frame: done is still 0 until one frame passes, and the
		// file gets a "2D" suffix in the ScreenShot folder.
		ScreenshotHandler.MultipleCapture(new System.Collections.Generic.List<Camera> { camera }, camera, CameraController.GetScenesFolder() + "/", "many", ScreenshotHandler.ImageFormat.PNG, 10, 10, () => done++);
		Assert.Equal(0, done);
		Scene.Run("frame");
		Assert.Equal(1, done);
		Texture2D shot = new Texture2D(1, 1);
		Assert.True(shot.LoadImage(File.ReadAllBytes(Path.Combine(CameraController.GetScenesFolder(), "ScreenShot", "many2D.png"))));
		Assert.Equal(Color.blue, shot.GetPixel(5, 5));

		Texture2D bottom = new Texture2D(2, 1);
		bottom.SetPixel(0, 0, Color.red);
		bottom.SetPixel(1, 0, Color.red);
		Texture2D top = new Texture2D(Screen.width, 1);
		top.SetPixel(0, 0, Color.black);
		top.SetPixel(1, 0, new Color(1f, 1f, 1f, 0.5f));
		Texture2D blended = bottom.AlphaBlend(top);
		Assert.Equal(Color.red, blended.GetPixel(0, 0));
		// Half-transparent white over red gives (1, 0.5, 0.5, 1): each channel moves halfway from
		// red toward white, and alpha ends at 1.
		Assert.Equal(new Color(1f, 0.5f, 0.5f, 1f), blended.GetPixel(1, 0));
	}
}
