using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The interface's text label.
/// </summary>
public class TextExtension : Text
{
	/// <summary>
	/// Writes the text in the rectangle given.
	/// </summary>
	public void SetText(string value, RectTransform rect)
	{
		text = value;
	}
}
