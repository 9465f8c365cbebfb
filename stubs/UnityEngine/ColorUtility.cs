// Stand-in for the engine's ColorUtility: it parses HTML colour strings.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class ColorUtility
	{
		static readonly Dictionary<string, Color32> names = new Dictionary<string, Color32>
		{
			{ "red", new Color32(255, 0, 0, 255) },
			{ "cyan", new Color32(0, 255, 255, 255) },
			{ "blue", new Color32(0, 0, 255, 255) },
			{ "darkblue", new Color32(0, 0, 160, 255) },
			{ "lightblue", new Color32(173, 216, 230, 255) },
			{ "purple", new Color32(128, 0, 128, 255) },
			{ "yellow", new Color32(255, 255, 0, 255) },
			{ "lime", new Color32(0, 255, 0, 255) },
			{ "fuchsia", new Color32(255, 0, 255, 255) },
			{ "white", new Color32(255, 255, 255, 255) },
			{ "silver", new Color32(192, 192, 192, 255) },
			{ "grey", new Color32(128, 128, 128, 255) },
			{ "black", new Color32(0, 0, 0, 255) },
			{ "orange", new Color32(255, 165, 0, 255) },
			{ "brown", new Color32(165, 42, 42, 255) },
			{ "maroon", new Color32(128, 0, 0, 255) },
			{ "green", new Color32(0, 128, 0, 255) },
			{ "olive", new Color32(128, 128, 0, 255) },
			{ "navy", new Color32(0, 0, 128, 255) },
			{ "teal", new Color32(0, 128, 128, 255) },
			{ "aqua", new Color32(0, 255, 255, 255) },
			{ "magenta", new Color32(255, 0, 255, 255) }
		};

		/// <summary>
		/// A colour name (the HTML one: "green" is #008000) or '#' and 3, 4, 6 or 8 hex digits; a
		/// short form repeats each digit. False, with a clear black, for anything else.
		/// </summary>
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = default(Color);
			if (string.IsNullOrEmpty(htmlString))
			{
				return false;
			}
			if (htmlString[0] != '#')
			{
				if (!names.TryGetValue(htmlString.ToLowerInvariant(), out Color32 named))
				{
					return false;
				}
				color = named;
				return true;
			}
			string hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				string longHex = "";
				foreach (char c in hex)
				{
					longHex += new string(c, 2);
				}
				hex = longHex;
			}
			if (hex.Length == 6)
			{
				hex += "FF";
			}
			if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint rgba))
			{
				return false;
			}
			color = new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
			return true;
		}
	}
}
