using System;
using System.Collections.Generic;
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
	static sbyte[] Bytes(string s)
	{
		return Encoding.ASCII.GetBytes(s).Select(b => (sbyte)b).ToArray();
	}

	static string Text(sbyte[] bytes)
	{
		return Encoding.ASCII.GetString(bytes.Select(b => (byte)b).ToArray());
	}

	[Fact]
	public void Base64EncodesAndDecodesSkippingWhitespaceAndIllegalCharacters()
	{
		Assert.Equal("SGVsbG8=", Base64EncoderDecoder.encode(Bytes("Hello")));
		Assert.Equal("SGk=", Base64EncoderDecoder.encode(Bytes("Hi")));
		Assert.Equal("Hello", Text(Base64EncoderDecoder.decode("SGVs\r\n b*G8=")));
		Assert.Equal("Hi", Text(Base64EncoderDecoder.decode("SGk=")));

		byte[] data = new byte[200];
		new System.Random(7).NextBytes(data);
		sbyte[] signed = data.Select(b => (sbyte)b).ToArray();
		string encoded = Base64EncoderDecoder.encode(signed);
		Assert.Equal(Convert.ToBase64String(data), encoded.Replace("\r\n", ""));
		Assert.Equal(signed, Base64EncoderDecoder.decode(encoded));
	}

	static Texture2D Image(params Color[] row)
	{
		Texture2D image = new Texture2D(row.Length, 1);
		for (int x = 0; x < row.Length; x++)
			image.SetPixel(x, 0, row[x]);
		return image;
	}

	static string Logo()
	{
		return "data:image/png;base64," + Convert.ToBase64String(Image(Color.red, Color.blue).EncodeToPNG());
	}

	/// <summary>
	/// Starts the program with this preferences file in its data folder.
	/// </summary>
	static UserPreference StartWithPrefs(string json)
	{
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
		Assert.Equal(0.3f, prefs.unusableAreaThreshold, 4);
		Assert.Equal("Carpet", prefs.defaultFloorMaterial);
		Assert.Equal(Color.red, prefs.defaultFloorMaterialColor);
		Assert.Equal(new[] { "0 - Wall - Interior", "Wall - Bricks", "My Mat" }, new[] { prefs.defaultCeilingMaterial, prefs.defaultInteriorWallMaterial, prefs.defaultExteriorWallMaterial });
		Assert.False(prefs.showNorthpointCompass);
		Assert.True(prefs.showFloorNames);
		Assert.False(prefs.enableSyncing);

		Walkthrough2D.AreaModule.MeasurementType nia = prefs.measurementTypes[0].data;
		Assert.Same(nia, prefs.areaTypes[0].model.measurementType);
		Assert.Equal(new object[] { SideType.INSIDE, Inclusion.EXCLUDE_UNUSABLE, Inclusion.INCLUDE, Inclusion.EXCLUDE }, new object[] { nia.perimeterWalls, nia.includedWalls, nia.columns, nia.stairs });
		Assert.Equal(2, prefs.areaTypes[0].model.conflictIndex);
		Assert.Equal(new[] { "Ground", "First" }, prefs.floorNames.Select(f => f.name));
		Assert.Equal(new[] { "GIA", null }, prefs.layerTypes.Select(l => l.layerName));
		Assert.Equal(new[] { "Net Internal", "Walls" }, prefs.layerTypes[0].areaNames);
		Assert.Equal(new[] { "Damp", "Crack" }, prefs.sketchNotes[0].notes);
		Assert.Equal(new[] { "Net Internal" }, MainSystem.areaGroups.areaTypes.Select(a => a.areaName));
		Assert.Same(prefs.layerTypes, MainSystem.areaGroups.layers);

		Assert.False(prefs.GetDataFromJSONString(Files.Prefs(9f, Logo()), Time.frameCount - 1));
		Assert.Equal(1.5f, prefs.lowHeadHeightDistance);
	}

	[Fact]
	public void ABrokenOrMissingPreferencesFileIsLoggedAndTheDefaultsStay()
	{
		UserPreference prefs = StartWithPrefs("{\"GlobalSetting\":[{\"abc");
		Assert.Contains(Scene.logs, l => l.StartsWith("Error: GetDataFromJSONString() failed"));
		Assert.False(prefs.hasData);
		Assert.True(prefs.enableSyncing);

		Scene.Start();
		Scene.Run("frame");
		Assert.Contains(Scene.logs, l => l.StartsWith("Error: GetDataFromJSONFile() failed") && l.Contains("SketchPreference.json"));
		Assert.False(MainSystem.userPrefs.hasData);

		prefs = StartWithPrefs("{\"GlobalSetting\":{\"LowHeadHeightDistance\":1,\"SyncSettings\":\"No\"}}");
		Assert.True(prefs.hasData);
		Assert.Equal(0f, prefs.lowHeadHeightDistance);
		Assert.True(prefs.enableSyncing);
	}

	[Fact]
	public void ASignedInUsersPreferencesComeFromTheServerAndANetworkErrorKeepsThem()
	{
		using (LoopbackServer server = new LoopbackServer())
		{
			server.files["/api/SketchPreference/7"] = Encoding.UTF8.GetBytes(Files.Prefs(2f, Logo()));
			Scene.NewDataFolder();
			SignInService.SignIn(7);
			Scene.StartWithData();

			Assert.True(Scene.RunUntil(() => MainSystem.userPrefs.hasData));
			Assert.Equal(2f, MainSystem.userPrefs.lowHeadHeightDistance);
			Assert.Equal(new[] { "/api/SketchPreference/7" }, server.requested);
		}

		int logged = Scene.logs.Count;
		MainSystem.userPrefs.LoadJSON();
		Assert.True(Scene.RunUntil(() => Scene.logs.Count > logged));
		Assert.Contains("refused", Scene.logs.Last());
		Assert.Equal(2f, MainSystem.userPrefs.lowHeadHeightDistance);
	}

	[Fact]
	public void PreferencesComeFromTheOnlineDocument()
	{
		Scene.Start();
		Scene.Run("frame");
		using (LoopbackServer server = new LoopbackServer())
		{
			server.files["/document/u/1/export"] = Encoding.UTF8.GetBytes(Files.Prefs(1.25f, Logo()));
			MainSystem.shared.StartCoroutine(MainSystem.userPrefs.GetDataOnline(Time.frameCount));
			Assert.True(Scene.RunUntil(() => MainSystem.userPrefs.hasData));
			Assert.Equal(1.25f, MainSystem.userPrefs.lowHeadHeightDistance);
		}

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

		Assert.Same(prefs.measurementTypes[0], prefs.FindMeasurementType(" NIA "));
		Assert.Null(prefs.FindMeasurementType("GIA"));
		Assert.Equal(new[] { "Floor boards 1", "brick", null }, new[] { UserPreference.MapMaterial("Wood - Oak"), UserPreference.MapMaterial("brick"), UserPreference.MapMaterial("") });

		CameraController.self.modeStatus = (int)CModes.twodeeit;
		Assert.Equal(Color.blue, prefs.defaultWallLineColour);
		CameraController.self.modeStatus = (int)CModes.preview;
		Assert.Equal(Color.black, prefs.defaultWallLineColour);
	}

	[Fact]
	public void LogosAndWatermarksAreDecodedFromTheirDataUris()
	{
		UserPreference prefs = StartWithPrefs(Files.Prefs(1.5f, Logo()));

		Texture2D logo = prefs.logos[0].imageFile;
		Assert.True(prefs.logos[0].IsValidData());
		Assert.Equal(new[] { 2, 1 }, new[] { logo.width, logo.height });
		Assert.Equal(new[] { Color.red, Color.blue }, new[] { logo.GetPixel(0, 0), logo.GetPixel(1, 0) });
		Assert.False(prefs.logos[1].IsValidData());
		Assert.Contains(Scene.logs, l => l.StartsWith("Error: Error in converting base64 string to an image."));
	}

	[Fact]
	public void AMetadataVariableHoldsItsKeyTypeAndValue()
	{
		VariableMetaData variable = VariableMetaData.CreateInstance("height", VAR_TYPE.FLOAT, 2.4f);
		Assert.Equal(("height", VAR_TYPE.FLOAT, (object)2.4f), (variable.key, variable.type, variable.value));
	}
}
