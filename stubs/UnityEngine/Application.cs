// Stand-in for the engine's Application. persistentDataPath comes from the setting
// APP_PERSISTENT_DATA_PATH, by default the folder AppData in the user's local application data.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		LinuxPlayer = 13,
		WebGLPlayer = 17
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("APP_PERSISTENT_DATA_PATH");
				return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AppData") : path;
			}
		}

		/// <summary>
		/// Whether the program has asked to end; the host stops at the end of the command.
		/// </summary>
		public static bool isQuitRequested { get; internal set; }

		public static void Quit()
		{
			isQuitRequested = true;
		}

		internal static void Report(object message, LogType type)
		{
			logMessageReceived?.Invoke(message == null ? "Null" : message.ToString(), "", type);
		}
	}
}
