using System;
using UnityEngine;

/// <summary>
/// Does the engine's part: loads Main, then runs frames and input as typed on standard input and
/// prints the screen as text. Log messages are printed as they come, after "log:".
/// </summary>
public static class Program
{
	public static void Main()
	{
		Application.logMessageReceived += (message, stackTrace, type) => Console.WriteLine("log: " + (type == LogType.Log ? "" : type + ": ") + message);
		Commands.Start();
		string line;
		while ((line = Console.ReadLine()) != null && Commands.Run(line, Console.Out))
		{
		}
	}
}
