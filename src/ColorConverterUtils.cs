using System.Globalization;
using UnityEngine;

public static class ColorConverterUtils
{
	/// <summary>
	/// Reads "#RRGGBB" or "#RRGGBBAA", the '#' optional; white when the text is no such colour.
	/// </summary>
	public static Color HexToColor(string hex)
	{
		hex = hex.TrimStart('#');
		uint value;
		if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
		{
			return Color.white;
		}
		if (hex.Length == 6)
		{
			value = (value << 8) | 0xFF;
		}
		return new Color((value >> 24) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
	}
}
