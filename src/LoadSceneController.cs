using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Opens a project file as the scene's building.
/// </summary>
public class LoadSceneController
{
	/// <summary>
	/// Opens a scene file of this machine, chosen from the scenes folder.
	/// </summary>
	public void OpenLocalCommand()
	{
		CameraController.self.BrowseToLoadScene();
	}

	/// <summary>
	/// Reads the file into a new building. When it reads whole, the old building goes, the new one
	/// takes its place and its lowest storey becomes the current one. A file that does not read
	/// is logged and leaves the scene as it was.
	/// </summary>
	public bool LoadScene(string path)
	{
		CameraController controller = CameraController.self;
		GameObject building = new GameObject("Building");
		List<Storey> storeys = new List<Storey>();
		ApexFormat io;
		try
		{
			io = new ApexFormat(File.ReadAllText(path));
			io.ReadBuilding(building.transform, storeys);
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IOException)
		{
			Utils.LogError("Unable to open " + path + ": " + e.Message);
			UnityEngine.Object.DestroyImmediate(building);
			return false;
		}
		controller.OpenBuilding(building.transform, storeys, Path.GetFileNameWithoutExtension(path), io.notes);
		MainSystem.addressProperty.address = io.address;
		return true;
	}
}
