using System.IO;

/// <summary>
/// Saves the scene's building to its project file.
/// </summary>
public class SaveSceneController
{
	/// <summary>
	/// Saves under the scene's name in the scenes folder.
	/// </summary>
	public void OnClickSave()
	{
		SaveScene(CameraController.self.sceneName);
	}

	public void OnClickSaveAs()
	{
		throw new System.NotImplementedException("part 10");
	}

	/// <summary>
	/// Writes the building to the file of that name in the scenes folder, which the scene then
	/// takes as its name; returns the file's path.
	/// </summary>
	public string SaveScene(string sceneName)
	{
		ApexFormat io = new ApexFormat();
		io.WriteBuilding();
		string path = Path.Combine(CameraController.GetScenesFolder(), sceneName + CameraController.SCENE_EXTENSION);
		File.WriteAllText(path, io.ToString());
		CameraController.self.sceneName = sceneName;
		return path;
	}
}
