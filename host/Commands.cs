using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's typed commands, one a line. The tests drive the program through the same code.
/// </summary>
public static class Commands
{
	public const float FrameTime = 1f / 30f;

	static readonly Stopwatch clock = Stopwatch.StartNew();

	/// <summary>
	/// Loads the layout Main as the scene and wakes it.
	/// </summary>
	public static void Start()
	{
		EngineLoop.LoadScene("Main");
	}

	/// <summary>
	/// Runs one command and writes what it shows; false once the command is quit.
	/// </summary>
	public static bool Run(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		string argument = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "frame":
				int count = argument == "" ? 1 : int.Parse(argument, CultureInfo.InvariantCulture);
				for (int i = 0; i < count; i++)
				{
					Frame();
				}
				break;
			case "dump":
				Dump(argument, output);
				break;
			case "mouse":
				string[] xy = argument.Split(' ');
				Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0f);
				break;
			case "press":
				Input.Press();
				break;
			case "release":
				Input.Release();
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument));
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	/// <summary>
	/// One frame, taking its 1/30 s of real time as the engine would, so that what runs in the
	/// background (downloads) moves on between frames.
	/// </summary>
	static void Frame()
	{
		double wait = FrameTime * 1000.0 - clock.Elapsed.TotalMilliseconds;
		if (wait > 0)
		{
			System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(wait));
		}
		clock.Restart();
		EngineLoop.Frame(FrameTime);
	}

	static void Dump(string path, TextWriter output)
	{
		if (path == "")
		{
			foreach (GameObject root in EngineLoop.Roots())
			{
				Dump(root.transform, 0, output);
			}
			return;
		}
		GameObject found = GameObject.Find(path);
		if (found == null)
		{
			output.WriteLine("no active object at " + path);
			return;
		}
		Dump(found.transform, 0, output);
	}

	/// <summary>
	/// One line an active object: its name, world position and components, with the text of
	/// those that hold one; then its children, indented.
	/// </summary>
	static void Dump(Transform t, int depth, TextWriter output)
	{
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		string line = new string(' ', depth * 2) + t.name + " " + t.position.ToString("f2");
		foreach (Component c in t.GetComponents<Component>())
		{
			if (!(c is Transform))
			{
				line += " [" + c.GetType().Name + Text(c) + "]";
			}
		}
		output.WriteLine(line);
		foreach (Transform child in t)
		{
			Dump(child, depth + 1, output);
		}
	}

	static string Text(Component c)
	{
		MemberInfo[] members = c.GetType().GetMember("text", BindingFlags.Instance | BindingFlags.Public);
		object value = members.Length == 0 ? null : members[0] is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)members[0]).GetValue(c);
		return value is string s ? " \"" + s + "\"" : "";
	}
}
