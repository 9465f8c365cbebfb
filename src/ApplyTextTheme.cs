/*
 * Static helpers that give interface text its theme: TextExtension gets a body or third-level font
 * size, Unity Text gets a bold or normal style, and TextMeshPro text gets the second-level size.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The text styles of the interface.
/// </summary>
public static class ApplyTextTheme
{
	const float H2_SIZE = 24f;

	const int B1_SIZE = 24;
	const int H3_SIZE = 20;

	public static void ApplyB1(TextExtension text)
	{
		text.fontSize = B1_SIZE;
	}

	public static void ApplyH3(TextExtension text)
	{
		text.fontSize = H3_SIZE;
	}

	public static void ApplyArialH2(Text text, bool bold = false)
	{
		text.fontStyle = bold ? FontStyle.Bold : FontStyle.Normal;
	}

	public static void ApplyArialH2(TextMeshProUGUI text, bool bold = false)
	{
		text.fontSize = H2_SIZE;
	}
}
