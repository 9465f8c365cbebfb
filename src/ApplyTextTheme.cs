using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The text styles of the interface.
/// </summary>
public static class ApplyTextTheme
{
	const float H2_SIZE = 24f;

	public static void ApplyArialH2(Text text, bool bold = false)
	{
		text.fontStyle = bold ? FontStyle.Bold : FontStyle.Normal;
	}

	public static void ApplyArialH2(TextMeshProUGUI text, bool bold = false)
	{
		text.fontSize = H2_SIZE;
	}
}
