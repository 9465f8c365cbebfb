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
		Application.logMessageReceived += (message, stackTrace, type) => logs.Add(type == LogType.Log ? message : type + ": " + message);
	}

	/// <summary>
	/// Starts the program afresh, with an empty data folder and nobody signed in.
	/// </summary>
	public static void Start()
	{
		NewDataFolder();
		Services.SignInService.SignIn(-1);
		StartWithData();
	}

	public static string NewDataFolder()
	{
		Screen.width = 1920;
		Screen.height = 1080;
		string data = Path.Combine(Path.GetTempPath(), "app-tests-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		System.Environment.SetEnvironmentVariable("APP_PERSISTENT_DATA_PATH", data);
		return data;
	}

	/// <summary>
	/// Starts the program with the data folder as it is, and runs its first frame, where it starts
	/// on a new building.
	/// </summary>
	public static void StartWithData()
	{
		EngineLoop.Reset();
		logs.Clear();
		Commands.Start();
		Run("frame");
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

	/// <summary>
	/// Runs frames until the condition holds, for at most 10 s of frames.
	/// </summary>
	public static bool RunUntil(System.Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
		{
			Run("frame");
		}
		return done();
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
