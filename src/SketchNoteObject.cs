using UnityEngine;

/// <summary>
/// This class contains the information related to the loading and saving Notes objects
/// </summary>
public class SketchNoteObject
{
	public GameObject noteObject;
	public GameObject noteParentObj;

	public bool isFromPortal
	{
		get;
		set;
	}

	public string type
	{
		get;
		set;
	}

	public string bgColor
	{
		get;
		set;
	}

	public string textColour
	{
		get;
		set;
	}

	public string content
	{
		get;
		set;
	}

	/// <summary>
	/// Holds the saved ratio position, angle and scale that are applied when the note is placed.
	/// </summary>
	public TransformMeta xformMeta
	{
		get;
		set;
	}
}
