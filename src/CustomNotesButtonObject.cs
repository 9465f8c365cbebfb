using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class is used to structure an Object used for our Note Manager UI script
/// </summary>
public class CustomNotesButtonObject
{
	public GameObject editField;
	public Text panelText;
}
