using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the host does, with the engine's static state reset, and drives it with
/// the host's commands. The log messages since the start are kept.
/// </summary>
public static class Scene
{
	public static readonly List<string> logs = new List<string>();

	static Scene()
	{
		string data = Path.Combine(Path.GetTempPath(), "app-tests-" + System.Guid.NewGuid().ToString("N"));
		System.Environment.SetEnvironmentVariable("APP_PERSISTENT_DATA_PATH", data);
		Application.logMessageReceived += (message, stackTrace, type) => logs.Add(type == LogType.Log ? message : type + ": " + message);
	}

	public static void Start()
	{
		EngineLoop.Reset();
		logs.Clear();
		Commands.Start();
	}

	/// <summary>
	/// Writes a project file into the scenes folder and opens it as the program does.
	/// </summary>
	public static bool Open(string name, string text)
	{
		string path = Path.Combine(CameraController.GetScenesFolder(), name + CameraController.SCENE_EXTENSION);
		File.WriteAllText(path, text);
		return CameraController.self.loadSceneController.LoadScene(path);
	}

	public static string Run(params string[] lines)
	{
		StringWriter output = new StringWriter();
		foreach (string line in lines)
		{
			Commands.Run(line, output);
		}
		return output.ToString();
	}
}
