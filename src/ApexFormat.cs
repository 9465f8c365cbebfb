using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The project file: a text file of one named value a line ("thickness 0.1"), in the order that
/// each record reads them. A record starts with its header line "kind flags id name"; a group of
/// records stands between "group Token" and "end". The file starts with its version and the
/// property's address. A storey's record is followed by the group of its walls and rooms, and a
/// wall's by the group of its doors, windows and (empty) openings.
/// </summary>
public class ApexFormat
{
	public enum ReadType
	{
		Load,
		Update
	}

	public enum Token
	{
		CurrentStorey,
		Openings
	}

	public const int VERSION = 27;
	public const short SKIP_NEXT_GROUP = 1024;
	public const short CREATE_NEW = 2048;

	public int version = VERSION;
	public ReadType readType = ReadType.Load;
	public Storey storey;
	public Wall wall;
	public List<Wall> newWalls = new List<Wall>();
	/// <summary>
	/// The sketch's notes read from the file.
	/// </summary>
	public List<SketchNoteObject> notes = new List<SketchNoteObject>();
	/// <summary>
	/// The address of the property, read from the file; a file without one has none.
	/// </summary>
	public string address = "";
	public bool skipNextGroup;
	public int debug;
	public Vector3 readOffset;

	readonly List<string> lines = new List<string>();
	readonly StringBuilder output = new StringBuilder();
	readonly Dictionary<int, GameObject> objects = new Dictionary<int, GameObject>();
	int next;
	int headerId;

	public ApexFormat()
	{
	}

	public ApexFormat(string text)
	{
		foreach (string line in text.Split('\n'))
		{
			lines.Add(line.Trim());
		}
	}

	public void Log(string message)
	{
		Debug.Log("ApexFormat:" + message);
	}

	public static string FlagNames(short flags)
	{
		List<string> names = new List<string>();
		if (Utils.HasBit(flags, SKIP_NEXT_GROUP))
			names.Add("SkipNextGroup");
		if (Utils.HasBit(flags, CREATE_NEW))
			names.Add("CreateNew");
		return names.Count == 0 ? "None" : string.Join("|", names);
	}

	#region reading
	/// <summary>
	/// Reads the whole file: the storeys go under the building, in the list as well. Throws a
	/// FormatException at the first record that does not read.
	/// </summary>
	public void ReadBuilding(Transform building, List<Storey> storeys)
	{
		SkipBlank();
		version = int.Parse(ReadValue("version"), CultureInfo.InvariantCulture);
		if (NextIs("address"))
			address = ReadValue("address");
		Stack<Token> groups = new Stack<Token>();
		Storey lastStorey = null;
		Wall lastWall = null;
		while (SkipBlank())
		{
			string[] words = lines[next].Split(' ');
			short flags = words.Length > 1 && short.TryParse(words[1], out short f) ? f : (short)0;
			GameObject read = null;
			switch (words[0])
			{
				case "group":
					next++;
					Token token = (Token)Enum.Parse(typeof(Token), words[1]);
					if (skipNextGroup)
					{
						skipNextGroup = false;
						SkipGroup();
						continue;
					}
					if (token == Token.CurrentStorey && lastStorey == null || token == Token.Openings && lastWall == null)
						throw Error("a " + token + " group follows no record it belongs to");
					groups.Push(token);
					if (token == Token.CurrentStorey)
						storey = lastStorey;
					else
						wall = lastWall;
					continue;
				case "end":
					next++;
					if (groups.Count == 0)
						throw Error("end of no group");
					if (groups.Pop() == Token.Openings)
					{
						wall = null;
						continue;
					}
					// A full Load refreshes heights once the storey's walls are all read.
					storey.OnCeilingHeightChanged();
					storey.RequestUpdateObjectHeights();
					storey = null;
					continue;
				case "storey":
					read = Storey.Read(this, flags, building);
					lastStorey = read == null ? null : read.GetComponent<Storey>();
					if (lastStorey != null)
						storeys.Add(lastStorey);
					break;
				case "wall":
					read = Wall.ReadRecord(this, flags);
					lastWall = read == null ? null : read.GetComponent<Wall>();
					break;
				case "door":
				case "window":
				case "opening":
					read = Opening.Read(this, flags, words[0]);
					break;
				case "room":
					read = ArchRoom.Read(this, flags);
					break;
				case "note":
					notes.Add(ReadNote(flags));
					continue;
				case "placed":
					ReadPlaced(flags, storeys);
					continue;
				default:
					throw Error("unknown record " + words[0]);
			}
			if (read != null)
				objects[headerId] = read;
		}
		if (groups.Count > 0)
			throw Error("the " + groups.Peek() + " group has no end");
		foreach (Wall w in newWalls)
			w.RequestHeightUpdate();
	}

	bool SkipBlank()
	{
		while (next < lines.Count && lines[next] == "")
			next++;
		return next < lines.Count;
	}

	void SkipGroup()
	{
		for (int depth = 1; depth > 0; next++)
		{
			if (next >= lines.Count)
				throw Error("a skipped group has no end");
			if (lines[next].StartsWith("group "))
				depth++;
			else if (lines[next] == "end")
				depth--;
		}
	}

	FormatException Error(string message)
	{
		return new FormatException("line " + (next + 1) + ": " + message);
	}

	void ReadPlaced(short flags, List<Storey> storeys)
	{
		ReadObjectHeader(flags, out string name, out int uniqueId);
		string path = ReadValue("path");
		string storeyName = ReadValue("storey");
		Storey on = storeys.Find(s => s.name == storeyName);
		if (on == null)
			throw Error("no storey " + storeyName + " for " + name);
		PlacedObject placed = PlacedObject.Create(path, on.transform);
		placed.PlaceAt(new UnityEngine.Vector3(ReadFloat("x"), 0f, ReadFloat("z")));
		placed.transform.eulerAngles = new UnityEngine.Vector3(0f, ReadFloat("angle"), 0f);
	}

	SketchNoteObject ReadNote(short flags)
	{
		ReadObjectHeader(flags, out string name, out int uniqueId);
		SketchNoteObject note = new SketchNoteObject { isFromPortal = ReadBool("isFromPortal"), type = ReadValue("type") };
		note.bgColor = ReadValue("bgColor");
		note.textColour = ReadValue("textColour");
		note.content = ReadValue("content");
		note.xformMeta = new TransformMeta { ratioPosition = new UnityEngine.Vector2(ReadFloat("x"), ReadFloat("z")) };
		note.xformMeta.angle = ReadFloat("angle");
		note.xformMeta.scale = ReadFloat("scale");
		return note;
	}

	/// <summary>
	/// Reads the header line of a record. A record that makes a new object gives null; any other
	/// gives the object read before with the same id, or null.
	/// </summary>
	public GameObject ReadObjectHeader(short flags, out string name, out int uniqueId)
	{
		SkipBlank();
		string[] words = next < lines.Count ? lines[next].Split(' ', 4) : new string[0];
		if (words.Length < 3 || !int.TryParse(words[2], out uniqueId))
			throw Error("expected a record header");
		next++;
		name = words.Length > 3 ? words[3] : "";
		headerId = uniqueId;
		if (Utils.HasBit(flags, CREATE_NEW))
			return null;
		GameObject found;
		return objects.TryGetValue(uniqueId, out found) ? found : null;
	}

	bool NextIs(string name)
	{
		SkipBlank();
		return next < lines.Count && lines[next].Split(' ')[0] == name;
	}

	string ReadValue(string name)
	{
		if (!NextIs(name))
			throw Error("expected " + name + ", found " + (next < lines.Count ? lines[next] : "the end of the file"));
		string line = lines[next++];
		return line.Length > name.Length ? line.Substring(name.Length + 1) : "";
	}

	public float ReadFloat(string name)
	{
		return ParseFloat(ReadValue(name), name);
	}

	float ParseFloat(string text, string name)
	{
		float value;
		if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			throw Error(name + " is not a number: " + text);
		return value;
	}

	public bool ReadBool(string name)
	{
		bool value;
		string text = ReadValue(name);
		if (!bool.TryParse(text, out value))
			throw Error(name + " is not True or False: " + text);
		return value;
	}

	public T ReadEnum<T>(string name) where T : struct
	{
		T value;
		string text = ReadValue(name);
		if (!Enum.TryParse(text, out value))
			throw Error(name + " is not a " + typeof(T).Name + ": " + text);
		return value;
	}

	/// <summary>
	/// Reads "x y z". A value that is not required may be missing: then it is zero.
	/// </summary>
	public Vector3 ReadVector3(string name, bool required)
	{
		if (!required && !NextIs(name))
			return Vector3.zero;
		List<Vector3> v = ParseVectors(ReadValue(name), name);
		if (v.Count != 1)
			throw Error(name + " is not one point");
		return v[0];
	}

	public List<Vector3> ReadVector3List(string name)
	{
		return ParseVectors(ReadValue(name), name);
	}

	List<Vector3> ParseVectors(string text, string name)
	{
		string[] parts = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length % 3 != 0)
			throw Error(name + " does not hold whole points: " + text);
		List<Vector3> points = new List<Vector3>();
		for (int i = 0; i < parts.Length; i += 3)
			points.Add(new Vector3(ParseFloat(parts[i], name), ParseFloat(parts[i + 1], name), ParseFloat(parts[i + 2], name)));
		return points;
	}

	/// <summary>
	/// Reads a line of references, separated by spaces. References that are not required may be
	/// missing: then they stay as they are.
	/// </summary>
	public void Read(ref string[] refs, bool required)
	{
		if (!required && !NextIs("refs"))
			return;
		refs = ReadValue("refs").Split(' ');
	}
	#endregion reading

	#region writing
	/// <summary>
	/// Writes the building, its storeys from the lowest up.
	/// </summary>
	public void WriteBuilding()
	{
		WriteLine("version", VERSION.ToString(CultureInfo.InvariantCulture));
		WriteLine("address", MainSystem.addressProperty.address);
		for (Storey s = Storey.lowest; s != null; s = s.nextAbove)
			s.Write(this);
		for (int i = 0; i < CameraController.self.sketchNoteObjects.Count; i++)
			WriteNote(CameraController.self.sketchNoteObjects[i], i);
		PlacedObject[] placed = CameraController.self.building.GetComponentsInChildren<PlacedObject>();
		for (int i = 0; i < placed.Length; i++)
			WritePlaced(placed[i], i);
	}

	/// <summary>
	/// An object of the catalogue placed on a storey: its path, storey, place and turn.
	/// </summary>
	void WritePlaced(PlacedObject placed, int index)
	{
		WriteObjectHeader("placed", CREATE_NEW, index, placed.name);
		Write("path", placed.path);
		Write("storey", placed.transform.parent.name);
		Write("x", placed.transform.position.x);
		Write("z", placed.transform.position.z);
		Write("angle", placed.transform.eulerAngles.y);
	}

	/// <summary>
	/// A note of the sketch: where it is, what it says and its colours.
	/// </summary>
	void WriteNote(SketchNoteObject note, int index)
	{
		WriteObjectHeader("note", CREATE_NEW, index, "Note");
		Write("isFromPortal", note.isFromPortal);
		Write("type", note.type ?? "");
		Write("bgColor", note.bgColor);
		Write("textColour", note.textColour);
		Write("content", note.content);
		Write("x", note.xformMeta.ratioPosition.x);
		Write("z", note.xformMeta.ratioPosition.y);
		Write("angle", note.xformMeta.angle);
		Write("scale", note.xformMeta.scale);
	}

	public override string ToString()
	{
		return output.ToString();
	}

	void WriteLine(string name, string value)
	{
		output.Append(name).Append(' ').Append(value).Append('\n');
	}

	public void WriteObjectHeader(string kind, short flags, int uniqueId, string name)
	{
		WriteLine(kind, flags + " " + uniqueId + " " + name);
	}

	public void BeginGroup(Token token)
	{
		WriteLine("group", token.ToString());
	}

	public void EndGroup()
	{
		output.Append("end\n");
	}

	public void Write(string name, float value)
	{
		WriteLine(name, value.ToString("R", CultureInfo.InvariantCulture));
	}

	public void Write(string name, bool value)
	{
		WriteLine(name, value.ToString());
	}

	public void Write(string name, string value)
	{
		WriteLine(name, value);
	}

	public void Write(string name, List<Vector3> points)
	{
		List<string> values = new List<string>();
		foreach (Vector3 p in points)
			values.Add(string.Format(CultureInfo.InvariantCulture, "{0:R} {1:R} {2:R}", p.x, p.y, p.z));
		WriteLine(name, string.Join(" ", values));
	}

	public void Write(string[] refs)
	{
		WriteLine("refs", string.Join(" ", refs));
	}
	#endregion writing
}
