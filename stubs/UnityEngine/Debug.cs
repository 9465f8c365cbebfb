// Stand-in for the engine's Debug: messages go to Application.logMessageReceived; drawing is inert.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Application.Report(message, LogType.Log);
		}

		public static void LogWarning(object message)
		{
			Application.Report(message, LogType.Warning);
		}

		public static void LogError(object message)
		{
			Application.Report(message, LogType.Error);
		}

		public static void LogException(Exception exception)
		{
			Application.Report(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace, LogType.Exception);
		}

		/// <summary>
		/// DrawLine and DrawRay draw nothing in this stub; in Unity they show a line in the Scene
		/// view for the given duration.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
		{
		}
	}
}
