using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts a new scene: an empty building of one storey.
/// </summary>
public class NewSceneController
{
	public const string DEFAULT_SCENE_NAME = "Untitled";

	public void OnNewSceneClicked()
	{
		GameObject building = new GameObject("Building");
		Storey storey = Storey.Create("Ground floor", building.transform, 0f);
		CameraController.self.OpenBuilding(building.transform, new List<Storey> { storey }, DEFAULT_SCENE_NAME, new List<SketchNoteObject>());
	}
}
