using System.IO;
using UnityEngine;
using UnityEngine.UI;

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

	/// <summary>
	/// Asks for a name, then saves the scene under it.
	/// </summary>
	public void OnClickSaveAs()
	{
		GameObject view = new GameObject("SaveAsView", typeof(RectTransform), typeof(Image));
		view.transform.SetParent(CameraController.self.newCanvasGr.transform, false);
		EInputField field = view.AddComponent<EInputField>();
		field.text = CameraController.self.sceneName;
		field.onEndEdit.AddListener(name =>
		{
			Object.Destroy(view);
			SaveScene(name);
		});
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
		if (Toolbar.self != null)
			Toolbar.self.SetSceneName(sceneName);
		return path;
	}
}
