using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's typed commands, one a line. The tests drive the program through the same code.
/// </summary>
public static class Commands
{
	public const float FrameTime = 1f / 30f;

	/// <summary>
	/// The steps, a frame each, in which drag moves the pointer.
	/// </summary>
	public const int DragSteps = 5;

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
			case "click":
				Click(argument, output);
				break;
			case "drag":
				DragFromTo(argument, output);
				break;
			case "type":
				TypeInto(argument, output);
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("unknown command: " + words[0]);
				break;
		}
		return !Application.isQuitRequested;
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

	/// <summary>
	/// Moves the pointer to the middle of the object's rectangle, when it has one, and sends the
	/// object's handlers pointer down, pointer up and click there.
	/// </summary>
	static void Click(string path, TextWriter output)
	{
		GameObject found = GameObject.Find(path);
		if (found == null)
		{
			output.WriteLine("no active object at " + path);
			return;
		}
		if (found.transform is RectTransform rect)
		{
			Input.mousePosition = Centre(rect);
		}
		PointerEventData pointer = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
		pointer.pressPosition = pointer.position;
		Send<IPointerDownHandler>(found, h => h.OnPointerDown(pointer));
		Send<IPointerUpHandler>(found, h => h.OnPointerUp(pointer));
		Send<IPointerClickHandler>(found, h => h.OnPointerClick(pointer));
	}

	/// <summary>
	/// PATH X1 Y1 X2 Y2, in the engine's order: presses at the first point and sends the object's
	/// handlers pointer down and begin drag, with a frame there; then moves the pointer to the
	/// second point in DragSteps steps, sending drag and running a frame at each; then releases the
	/// button and sends pointer up, click when released over the object, and end drag, and runs
	/// one more frame.
	/// </summary>
	static void DragFromTo(string argument, TextWriter output)
	{
		string[] words = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int n = words.Length;
		string path = string.Join(" ", words, 0, n - 4);
		Vector2 from = new Vector2(Number(words[n - 4]), Number(words[n - 3]));
		Vector2 to = new Vector2(Number(words[n - 2]), Number(words[n - 1]));
		GameObject found = GameObject.Find(path);
		if (found == null)
		{
			output.WriteLine("no active object at " + path);
			return;
		}
		Input.mousePosition = from;
		Input.Press();
		PointerEventData pointer = new PointerEventData(EventSystem.current) { position = from, pressPosition = from };
		Send<IPointerDownHandler>(found, h => h.OnPointerDown(pointer));
		Send<IBeginDragHandler>(found, h => h.OnBeginDrag(pointer));
		Frame();
		for (int i = 1; i <= DragSteps; i++)
		{
			Vector2 next = Vector2.Lerp(from, to, (float)i / DragSteps);
			pointer.delta = next - pointer.position;
			pointer.position = next;
			Input.mousePosition = next;
			Send<IDragHandler>(found, h => h.OnDrag(pointer));
			Frame();
		}
		pointer.delta = Vector2.zero;
		Input.Release();
		Send<IPointerUpHandler>(found, h => h.OnPointerUp(pointer));
		if (IsOver(found))
		{
			Send<IPointerClickHandler>(found, h => h.OnPointerClick(pointer));
		}
		Send<IEndDragHandler>(found, h => h.OnEndDrag(pointer));
		Frame();
	}

	/// <summary>
	/// Whether the object, or one of its children, is the one on top under the pointer.
	/// </summary>
	static bool IsOver(GameObject target)
	{
		System.Collections.Generic.List<RaycastResult> hits = new System.Collections.Generic.List<RaycastResult>();
		EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = Input.mousePosition }, hits);
		return hits.Count > 0 && hits[0].gameObject.transform.IsChildOf(target.transform);
	}

	/// <summary>
	/// PATH TEXT: sets the text of the object's InputField, which raises onValueChanged when it
	/// changes, then ends the edit, raising onEndEdit with the field's text.
	/// </summary>
	static void TypeInto(string argument, TextWriter output)
	{
		// A path with spaces is written in double quotes.
		string[] words = argument.StartsWith("\"") ? argument.Substring(1).Split("\" ", 2) : argument.Split(' ', 2);
		GameObject found = GameObject.Find(words[0]);
		if (found == null)
		{
			output.WriteLine("no active object at " + words[0]);
			return;
		}
		InputField field = found.GetComponent<InputField>();
		if (field == null)
		{
			output.WriteLine("no input field at " + words[0]);
			return;
		}
		try
		{
			field.text = words.Length > 1 ? words[1] : "";
			field.onEndEdit.Invoke(field.text);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
	}

	/// <summary>
	/// Sends an event to the object's active and enabled components that handle it, in their
	/// order, as the engine does: one that throws is logged and the others still get the event.
	/// </summary>
	static void Send<T>(GameObject target, Action<T> send) where T : class
	{
		foreach (T handler in target.GetComponents<T>())
		{
			Component c = handler as Component;
			if (c == null || !c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled))
			{
				continue;
			}
			try
			{
				send(handler);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}
	}

	/// <summary>
	/// The middle of the screen rectangle that the UI's raycast takes for the object.
	/// </summary>
	static Vector3 Centre(RectTransform rect)
	{
		Vector3 position = rect.position;
		Vector3 scale = rect.lossyScale;
		return new Vector3(position.x + (0.5f - rect.pivot.x) * rect.sizeDelta.x * scale.x, position.y + (0.5f - rect.pivot.y) * rect.sizeDelta.y * scale.y, 0f);
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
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
