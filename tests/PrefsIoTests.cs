/*
 * Tests for loading user preferences from a local JSON file, a signed-in user's server endpoint
 * and an online document. They also cover the Base64 helper, logo decoding from data URIs, the
 * scene photo reader and the removal of a destroyed opening from its wall. Every test drives the
 * shared Scene, MainSystem.userPrefs and Scene.logs, so each one starts the scene again before it
 * asserts. For file-based prefs the order is fixed: write the file into a fresh data folder, sign
 * in, start with data, then run a frame. Network cases serve files from a LoopbackServer and step
 * frames with RunUntil until a callback or a log line shows up.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Services;
using UnityEngine;
using Walkthrough2D;
using Walkthrough2D.AreaModule;
using Xunit;

public class PrefsIoTests
{
	/// <summary>
	/// Reinterprets each ASCII byte as signed, the element type the Base64 helper works on; ASCII
	/// values never exceed 127, so none turn negative here.
	/// </summary>
	static sbyte[] Bytes(string s)
	{
		return Encoding.ASCII.GetBytes(s).Select(b => (sbyte)b).ToArray();
	}

	/// <summary>
	/// Reverses Bytes: each signed byte is cast back to unsigned before ASCII decoding.
	/// </summary>
	static string Text(sbyte[] bytes)
	{
		return Encoding.ASCII.GetString(bytes.Select(b => (byte)b).ToArray());
	}

	[Fact]
	public void Base64EncodesAndDecodesSkippingWhitespaceAndIllegalCharacters()
	{
		// Five input bytes leave a final group of two bytes, so the output ends in one pad; the
		// two bytes of "Hi" get two pads.
		Assert.Equal("SGVsbG8=", Base64EncoderDecoder.encode(Bytes("Hello")));
		Assert.Equal("SGk=", Base64EncoderDecoder.encode(Bytes("Hi")));
		// The decoder has to skip the CR, LF, space and '*' inside the input and still return
		// exactly the five original bytes.
		Assert.Equal("Hello", Text(Base64EncoderDecoder.decode("SGVs\r\n b*G8=")));
		Assert.Equal("Hi", Text(Base64EncoderDecoder.decode("SGk=")));

		// A fixed seed makes the 200 random bytes repeatable, and they include the negative signed
		// values that the ASCII cases never reach.
		byte[] data = new byte[200];
		new System.Random(7).NextBytes(data);
		sbyte[] signed = data.Select(b => (sbyte)b).ToArray();
		string encoded = Base64EncoderDecoder.encode(signed);
		// The encoder may split its output with CRLF, so these are stripped before comparing with
		// the framework encoder; decode must accept the split form unchanged.
		Assert.Equal(Convert.ToBase64String(data), encoded.Replace("\r\n", ""));
		Assert.Equal(signed, Base64EncoderDecoder.decode(encoded));
	}

	/// <summary>
	/// Builds a one-pixel-high texture with one pixel per colour passed in.
	/// </summary>
	static Texture2D Image(params Color[] row)
	{
		Texture2D image = new Texture2D(row.Length, 1);
		for (int x = 0; x < row.Length; x++)
			image.SetPixel(x, 0, row[x]);
		return image;
	}

	static string Logo()
	{
		// The logo goes into the preferences as a PNG data URI, two pixels wide, red then blue.
		return "data:image/png;base64," + Convert.ToBase64String(Image(Color.red, Color.blue).EncodeToPNG());
	}

	/// <summary>
	/// Starts the program with this preferences file in its data folder.
	/// </summary>
	static UserPreference StartWithPrefs(string json)
	{
		// The file has to exist before StartWithData because start reads prefs from the data
		// folder; signing in as -1, unlike user 7 in the server test, keeps the load on the local
		// file, and one frame lets it finish.
		File.WriteAllText(Path.Combine(Scene.NewDataFolder(), "SketchPreference.json"), json);
		SignInService.SignIn(-1);
		Scene.StartWithData();
		Scene.Run("frame");
		return MainSystem.userPrefs;
	}

	[Fact]
	public void PreferencesAreLoadedFromTheDataFolderAtStart()
	{
		UserPreference prefs = StartWithPrefs(Files.Prefs(1.5f, Logo()));

		Assert.True(prefs.hasData);
		Assert.Equal(1.5f, prefs.lowHeadHeightDistance);
		// Compared to four decimal places because the stored float need not equal 0.3 exactly.
		Assert.Equal(0.3f, prefs.unusableAreaThreshold, 4);
		Assert.Equal("Carpet", prefs.defaultFloorMaterial);
		Assert.Equal(Color.red, prefs.defaultFloorMaterialColor);
		Assert.Equal(new[] { "0 - Wall - Interior", "Wall - Bricks", "My Mat" }, new[] { prefs.defaultCeilingMaterial, prefs.defaultInteriorWallMaterial, prefs.defaultExteriorWallMaterial });
		Assert.False(prefs.showNorthpointCompass);
		Assert.True(prefs.showFloorNames);
		Assert.False(prefs.enableSyncing);

		Walkthrough2D.AreaModule.MeasurementType nia = prefs.measurementTypes[0].data;
		// The area type's model holds the same measurement type instance that the prefs list
		// holds, not an equal copy.
		Assert.Same(nia, prefs.areaTypes[0].model.measurementType);
		Assert.Equal(new object[] { SideType.INSIDE, Inclusion.EXCLUDE_UNUSABLE, Inclusion.INCLUDE, Inclusion.EXCLUDE }, new object[] { nia.perimeterWalls, nia.includedWalls, nia.columns, nia.stairs });
		Assert.Equal(2, prefs.areaTypes[0].model.conflictIndex);
		Assert.Equal(new[] { "Ground", "First" }, prefs.floorNames.Select(f => f.name));
		// The second layer in the file has no name, so its layerName reads as null.
		Assert.Equal(new[] { "GIA", null }, prefs.layerTypes.Select(l => l.layerName));
		Assert.Equal(new[] { "Net Internal", "Walls" }, prefs.layerTypes[0].areaNames);
		Assert.Equal(new[] { "Damp", "Crack" }, prefs.sketchNotes[0].notes);
		// Area groups are built from the loaded prefs, and their layer list is the very list
		// object in prefs.layerTypes.
		Assert.Equal(new[] { "Net Internal" }, MainSystem.areaGroups.groups.Select(g => g.areaName));
		Assert.Equal(new[] { "GIA" }, MainSystem.areaGroups.groups[0].layers.Select(l => l.layerName));
		Assert.Same(prefs.layerTypes, MainSystem.areaGroups.layers);

		// GetDataFromJSONString refuses data tagged with an earlier frame than the current one: it
		// returns false and lowHeadHeightDistance stays 1.5 instead of becoming 9.
		Assert.False(prefs.GetDataFromJSONString(Files.Prefs(9f, Logo()), Time.frameCount - 1));
		Assert.Equal(1.5f, prefs.lowHeadHeightDistance);
	}

	[Fact]
	public void ABrokenOrMissingPreferencesFileIsLoggedAndTheDefaultsStay()
	{
		// Truncated JSON is logged as a failure, hasData stays false and enableSyncing keeps its
		// default of true.
		UserPreference prefs = StartWithPrefs("{\"GlobalSetting\":[{\"abc");
		Assert.Contains(Scene.logs, l => l.StartsWith("Error: GetDataFromJSONString() failed"));
		Assert.False(prefs.hasData);
		Assert.True(prefs.enableSyncing);

		// Starting with no prefs file logs the failed file read, naming the file, and leaves
		// hasData false.
		Scene.Start();
		Scene.Run("frame");
		Assert.Contains(Scene.logs, l => l.StartsWith("Error: GetDataFromJSONFile() failed") && l.Contains("SketchPreference.json"));
		Assert.False(MainSystem.userPrefs.hasData);

		// With GlobalSetting as an object instead of an array, the file still counts as data, but
		// LowHeadHeightDistance reads 0 and SyncSettings "No" is not applied.
		prefs = StartWithPrefs("{\"GlobalSetting\":{\"LowHeadHeightDistance\":1,\"SyncSettings\":\"No\"}}");
		Assert.True(prefs.hasData);
		Assert.Equal(0f, prefs.lowHeadHeightDistance);
		Assert.True(prefs.enableSyncing);
	}

	[Fact]
	public void ASignedInUsersPreferencesComeFromTheServerAndAnErrorStatusOrANetworkErrorKeepsThem()
	{
		int logged;
		using (LoopbackServer server = new LoopbackServer())
		{
			// The server path carries the signed-in user id, and the assertion below checks that
			// this is the only request made.
			server.files["/api/SketchPreference/7"] = Encoding.UTF8.GetBytes(Files.Prefs(2f, Logo()));
			Scene.NewDataFolder();
			SignInService.SignIn(7);
			Scene.StartWithData();

			Assert.True(Scene.RunUntil(() => MainSystem.userPrefs.hasData));
			Assert.Equal(2f, MainSystem.userPrefs.lowHeadHeightDistance);
			Assert.Equal(new[] { "/api/SketchPreference/7" }, server.requested);

			// Either server answering with an error status.
			server.files.Clear();
			// With the server emptied, LoadJSON and GetDataOnline each log "HTTP/1.1 404" once,
			// and the values loaded earlier stay.
			logged = Scene.logs.Count;
			MainSystem.userPrefs.LoadJSON();
			Assert.True(Scene.RunUntil(() => Scene.logs.Count > logged));
			logged = Scene.logs.Count;
			MainSystem.shared.StartCoroutine(MainSystem.userPrefs.GetDataOnline(Time.frameCount));
			Assert.True(Scene.RunUntil(() => Scene.logs.Count > logged));
			Assert.Equal(2, Scene.logs.Count(l => l == "HTTP/1.1 404"));
			Assert.Equal(2f, MainSystem.userPrefs.lowHeadHeightDistance);
		}

		// Once the server is disposed the connection is refused: the refusal is logged and the
		// loaded value of 2 stays.
		logged = Scene.logs.Count;
		MainSystem.userPrefs.LoadJSON();
		Assert.True(Scene.RunUntil(() => Scene.logs.Count > logged));
		Assert.Contains("refused", Scene.logs.Last());
		Assert.Equal(2f, MainSystem.userPrefs.lowHeadHeightDistance);
	}

	[Fact]
	public void WallHeightsReadTheSameWhereTheDecimalSeparatorIsAComma()
	{
		UserPreference prefs = StartWithPrefs(Files.Prefs(1.5f, Logo()));
		// A clone of the invariant culture with comma decimals and dot grouping; 2.7 must still
		// come back, so wall heights are not parsed with the current culture.
		CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try
		{
			Assert.Equal(2.7f, prefs.roomTypes[0].wallHeight);
		}
		finally
		{
			// Restored in finally so that a failed assert cannot leave the changed culture in
			// place for later tests.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void PreferencesComeFromTheOnlineDocument()
	{
		Scene.Start();
		Scene.Run("frame");
		using (LoopbackServer server = new LoopbackServer())
		{
			// GetDataOnline, started by hand, fetches the online document's export path, not the
			// per-user API path.
			server.files["/document/u/1/export"] = Encoding.UTF8.GetBytes(Files.Prefs(1.25f, Logo()));
			MainSystem.shared.StartCoroutine(MainSystem.userPrefs.GetDataOnline(Time.frameCount));
			Assert.True(Scene.RunUntil(() => MainSystem.userPrefs.hasData));
			Assert.Equal(1.25f, MainSystem.userPrefs.lowHeadHeightDistance);
		}

		// With the server gone, the refusal is logged and 1.25 stays.
		int logged = Scene.logs.Count;
		MainSystem.shared.StartCoroutine(MainSystem.userPrefs.GetDataOnline(Time.frameCount));
		Assert.True(Scene.RunUntil(() => Scene.logs.Count > logged));
		Assert.Contains("refused", Scene.logs.Last());
		Assert.Equal(1.25f, MainSystem.userPrefs.lowHeadHeightDistance);
	}

	[Fact]
	public void RoomTypesMeasurementTypesMaterialsAndTheWallLineColourFollowTheRules()
	{
		UserPreference prefs = StartWithPrefs(Files.Prefs(1.5f, Logo()));
		RoomType bedroom = prefs.roomTypes[0], hall = prefs.roomTypes[1];

		// The result is 14, the length of "master bedroom", not the 16 characters of the full
		// name; a name with no match gives 0.
		Assert.Equal(14, bedroom.GetRoomNameMatchLength("master bedroom 2"));
		Assert.Equal(0, bedroom.GetRoomNameMatchLength("Kitchen"));
		Assert.Equal(new[] { 2.7f, 2.4f }, new[] { bedroom.wallHeight, hall.wallHeight });
		Assert.Equal(0.1f, bedroom.wallThickness);
		Assert.True(bedroom.hasCeiling);
		Assert.False(hall.hasCeiling);
		Assert.Equal(new[] { "Carpet", "Marble" }, new[] { bedroom.floorMaterial, hall.floorMaterial });
		Assert.Equal(new[] { Color.white, Color.green }, new[] { bedroom.roomColor, hall.roomColor });
		Assert.Equal(new[] { "Net Internal" }, bedroom.areaNames);
		Assert.Equal(new[] { "Net Internal", "Gross" }, hall.areaNames);

		// FindMeasurementType trims the surrounding spaces before matching and returns null for an
		// unknown name.
		Assert.Same(prefs.measurementTypes[0], prefs.FindMeasurementType(" NIA "));
		Assert.Null(prefs.FindMeasurementType("GIA"));
		// MapMaterial renames some names, passes an unknown name through unchanged and maps an
		// empty string to null.
		Assert.Equal(new[] { "Floor boards 1", "brick", null }, new[] { UserPreference.MapMaterial("Wood - Oak"), UserPreference.MapMaterial("brick"), UserPreference.MapMaterial("") });

		// defaultWallLineColour is read from the camera mode each time: blue in the 2D sketch
		// mode, black in preview.
		CameraController.self.modeStatus = (int)CModes.twodeeit;
		Assert.Equal(Color.blue, prefs.defaultWallLineColour);
		CameraController.self.modeStatus = (int)CModes.preview;
		Assert.Equal(Color.black, prefs.defaultWallLineColour);
	}

	[Fact]
	public void LogosAndWatermarksAreDecodedFromTheirDataUris()
	{
		UserPreference prefs = StartWithPrefs(Files.Prefs(1.5f, Logo()));

		// PNG is lossless, so the decoded logo keeps its 2x1 size and exact pixel colours.
		Texture2D logo = prefs.logos[0].imageFile;
		Assert.True(prefs.logos[0].IsValidData());
		Assert.Equal(new[] { 2, 1 }, new[] { logo.width, logo.height });
		Assert.Equal(new[] { Color.red, Color.blue }, new[] { logo.GetPixel(0, 0), logo.GetPixel(1, 0) });
		// The second logo does not decode: IsValidData is false and the conversion error is
		// logged.
		Assert.False(prefs.logos[1].IsValidData());
		Assert.Contains(Scene.logs, l => l.StartsWith("Error: Error in converting base64 string to an image."));
	}

	/// <summary>
	/// An empty component, used to give the reader a coroutine host that the test can later
	/// destroy.
	/// </summary>
	class PhotoViewer : MonoBehaviour
	{
	}

	const string PHOTOS = "/configs/ScenePhotos/Architraves/";

	/// <summary>
	/// Serves the scene's photo data (a living room with a plain and a 360 photo, a hall with a
	/// 360 photo) and the photos, and starts a photo reader on the program's controller.
	/// </summary>
	static ScenePhotoReader StartPhotos(LoopbackServer server)
	{
		// Builds a root, room and photo tree, serializes it with BinaryFormatter and serves it as
		// Base64 text, the form the reader downloads.
		DataNode root = new DataNode { key = "Architraves" }, living = new DataNode { key = "LivingRoom" }, hall = new DataNode { key = "Hall" };
		living.AddChild(PhotoNode.CreatePhotoNode("p1", PhotoNode.TYPE.JPG));
		living.AddChild(PhotoNode.CreatePhotoNode("p2", PhotoNode.TYPE.JPG_360));
		hall.AddChild(PhotoNode.CreatePhotoNode("p3", PhotoNode.TYPE.JPG_360));
		root.AddChild(living);
		root.AddChild(hall);
		MemoryStream stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, root);
		server.files["/configs/ScenePhotos/Architraves_scene"] = Encoding.ASCII.GetBytes(Convert.ToBase64String(stream.ToArray()));
		// Widths 4 and 8 tell the loaded plain and 360 photos apart; the 360 photos are served
		// with an upper-case .JPG extension and each has a 2x2 _icon360 icon.
		server.files[PHOTOS + "LivingRoom/p1.jpg"] = new Texture2D(4, 2).EncodeToJPG();
		server.files[PHOTOS + "LivingRoom/p2.JPG"] = new Texture2D(8, 4).EncodeToJPG();
		server.files[PHOTOS + "Hall/p3_icon360.jpg"] = new Texture2D(2, 2).EncodeToJPG();
		server.files[PHOTOS + "LivingRoom/p2_icon360.jpg"] = new Texture2D(2, 2).EncodeToJPG();
		// The Hall 360 photo is 64x32 random noise, which makes a file big enough that the slow
		// server sends it in several pieces and progress is reported.
		Texture2D noise = new Texture2D(64, 32);
		System.Random random = new System.Random(3);
		for (int i = 0; i < 64 * 32; i++)
			noise.SetPixel(i % 64, i / 64, new Color((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble()));
		server.files[PHOTOS + "Hall/p3.JPG"] = noise.EncodeToPNG();

		Scene.Start();
		ScenePhotoReader reader = new ScenePhotoReader();
		// ready stays null until the callback runs, and the assert also requires that it reported
		// success.
		bool? ready = null;
		reader.Initialize(MainSystem.shared, ok => ready = ok);
		Assert.True(Scene.RunUntil(() => ready != null) && ready.Value);
		return reader;
	}

	/// <summary>
	/// Turns a callback-style request into a direct result by stepping frames until the callback
	/// fires; the result type is a struct, hence the nullable.
	/// </summary>
	static ScenePhotoReader.SceneRoomPhotoResult Request(Action<Action<ScenePhotoReader.SceneRoomPhotoResult>> request)
	{
		ScenePhotoReader.SceneRoomPhotoResult? result = null;
		request(r => result = r);
		Assert.True(Scene.RunUntil(() => result != null));
		return result.Value;
	}

	[Fact]
	public void ScenePhotosAreFoundForARoomAndDownloaded()
	{
		using (LoopbackServer server = new LoopbackServer())
		{
			ScenePhotoReader reader = StartPhotos(server);
			// "Living Room" finds the room keyed "LivingRoom", so the space is ignored; a room
			// that is not in the tree gives false.
			Assert.True(reader.HasRoom("Living Room"));
			Assert.False(reader.HasRoom("Attic"));
			bool again = false;
			// A second Initialize reports success at once, without any frames being run.
			reader.Initialize(MainSystem.shared, ok => again = ok);
			Assert.True(again);

			reader.SetRoom("Living Room");
			// The living room returns both of its photos in tree order, widths 4 and 8, and the
			// 360 photo is fetched under its .JPG name.
			ScenePhotoReader.SceneRoomPhotoResult room = Request(reader.RequestCurrentRoom);
			Assert.Equal((200, "success"), (room.resultCode, room.resultString));
			Assert.Equal(new[] { 4, 8 }, room.photoNode.Select(p => p.FindChild<SpriteNode>("sprite").sprite.texture.width));
			Assert.Contains(PHOTOS + "LivingRoom/p2.JPG", server.requested);
			// For icons, the plain photo gives its own 4-wide texture and the 360 photo gives its
			// 2-wide icon.
			Assert.Equal(new[] { 4, 2 }, Request(reader.RequestIconPhotoNode).photoNode.Select(p => p.FindChild<SpriteNode>("sprite").sprite.texture.width));

			reader.SetRoom("Hall");
			ScenePhotoReader.SceneRoomPhotoResult icons = Request(reader.RequestIconPhotoNode);
			Assert.Equal(200, icons.resultCode);
			Assert.Equal(2, icons.photoNode[0].FindChild<SpriteNode>("sprite").sprite.texture.height);

			reader.SetRoom("Nowhere");
			// An unknown room yields 404 with a message naming it; the request is run twice, once
			// for each field checked.
			Assert.Equal((404, "Unable to find item: Nowhere"), (Request(reader.RequestCurrentRoom).resultCode, Request(reader.RequestCurrentRoom).resultString));
			// Removing one photo file makes the whole room request fail, and the message names the
			// full address of the missing file.
			server.files.Remove(PHOTOS + "LivingRoom/p1.jpg");
			reader.SetRoom("LivingRoom");
			Assert.Equal("Unable to find item: https://scribe.example" + PHOTOS + "LivingRoom/p1.jpg", Request(reader.RequestCurrentRoom).resultString);
		}
	}

	[Fact]
	public void A360PhotoDownloadsWithProgressAndRequestsStopWithTheirHandler()
	{
		using (LoopbackServer server = new LoopbackServer())
		{
			ScenePhotoReader reader = StartPhotos(server);
			reader.SetRoom("Hall");
			// The slow server makes progress callbacks fire between 0 and 1, and the reported
			// values must never go down.
			server.slow = true;
			List<float> progress = new List<float>();
			Texture2D photo = null;
			reader.Request360Texture(PhotoNode.CreatePhotoNode("p3", PhotoNode.TYPE.JPG_360), (ok, texture) => photo = texture, progress.Add);
			Assert.True(Scene.RunUntil(() => photo != null));
			Assert.Equal(64, photo.width);
			Assert.Contains(progress, p => p > 0f && p < 1f);
			Assert.Equal(progress.OrderBy(p => p), progress);
			bool? plain = null;
			// A node of plain JPG type is refused at once: the callback gets false with no frames
			// run.
			reader.Request360Texture(PhotoNode.CreatePhotoNode("p3", PhotoNode.TYPE.JPG), (ok, texture) => plain = ok);
			Assert.False(plain);

			// Neither request completes even after 30 frames: the first is cancelled, and the
			// second ran on a handler that was destroyed.
			ScenePhotoReader.SceneRoomPhotoResult? result = null;
			reader.RequestIconPhotoNode(r => result = r);
			reader.CancelAllRequest();
			PhotoViewer viewer = new GameObject("Viewer").AddComponent<PhotoViewer>();
			reader.ChangeMonohandler(viewer);
			reader.RequestIconPhotoNode(r => result = r);
			UnityEngine.Object.DestroyImmediate(viewer.gameObject);
			Scene.Run("frame 30");
			Assert.Null(result);

			// After switching back to the default handler at normal speed, requests complete
			// again.
			reader.RevertToDefaultMonoHandler();
			server.slow = false;
			Assert.Equal(200, Request(reader.RequestIconPhotoNode).resultCode);
		}
	}

	[Serializable]
	class OtherNode : DataNode
	{
	}

	[Fact]
	public void PhotoDataHoldingAnotherTypeIsNotRead()
	{
		using (LoopbackServer server = new LoopbackServer())
		{
			DataNode root = new DataNode { key = "Architraves" };
			root.AddChild(new OtherNode { key = "Hall" });
			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, root);
			server.files["/configs/ScenePhotos/Architraves_scene"] = Encoding.ASCII.GetBytes(Convert.ToBase64String(stream.ToArray()));
			Scene.Start();
			ScenePhotoReader reader = new ScenePhotoReader();
			bool? ready = null;
			reader.Initialize(MainSystem.shared, ok => ready = ok);
			Assert.True(Scene.RunUntil(() => ready != null));
			// Photo data holding a node of another type makes Initialize report false, and that
			// room is not registered.
			Assert.False(ready);
			Assert.False(reader.HasRoom("Hall"));
		}
	}

	[Fact]
	public void CancellingBeforeAnyRequestIsLogged()
	{
		// Before Initialize there is no handler, so cancelling logs an error instead of throwing.
		new ScenePhotoReader().CancelAllRequest();
		Assert.Contains("Error: Cannot Cancel Request with no Monobehavior attached", Scene.logs);
	}

	[Fact]
	public void ADestroyedOpeningLosesItsSidesAndIsDeselected()
	{
		Scene.Start();
		Assert.True(Scene.Open("house", Files.House));
		Wall south = CameraController.self.currentStorey.firstWall;
		Opening window = south.openings[1];
		// The window is selected and then its wall, so both are in the selection before the window
		// is destroyed.
		SceneTrackers.Select(window.element);
		SceneTrackers.Select(south.element);
		Scene.Run("frame");
		Assert.Equal(3, south.firstSide.GetComponents<BoxCollider>().Length);

		UnityEngine.Object.Destroy(window.gameObject);
		// Destroy is deferred to the end of the frame, so two frames run before the checks.
		Scene.Run("frame 2");

		// The wall drops the opening from its list, its side loses one collider, the window is
		// deselected and the wall stays selected.
		Assert.DoesNotContain(south.openings, o => ReferenceEquals(o, window));
		Assert.Equal(2, south.firstSide.GetComponents<BoxCollider>().Length);
		Assert.False(SceneTrackers.IsSelected(window.element));
		Assert.Same(south, CameraController.self.GetSelectedWall());
	}
}
