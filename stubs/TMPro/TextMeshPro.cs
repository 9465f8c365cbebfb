// Stand-in for TextMeshPro's texts, in the UI and in the world: they hold their text and size.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TextMeshProUGUI : Graphic
	{
		public string text = "";
		public float fontSize = 36f;
	}

	public class TextMeshPro : MonoBehaviour
	{
		public string text = "";
		public float fontSize = 36f;
		public Color color = Color.white;

		/// <summary>
		/// The width the text needs: half the font size for each character.
		/// </summary>
		public float preferredWidth
		{
			get { return text.Length * fontSize * 0.5f; }
		}
	}
}
