// Stand-in for the engine's UI Text: it holds its text and style.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		public string text = "";
		public FontStyle fontStyle;
		public int fontSize = 14;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
		public TextAnchor alignment;
		public Font font = new Font();

		/// <summary>
		/// The width the text needs in its font.
		/// </summary>
		public float preferredWidth
		{
			get { return generator.GetPreferredWidth(text, GetGenerationSettings(Vector2.zero)); }
		}

		readonly TextGenerator generator = new TextGenerator();

		public TextGenerator cachedTextGenerator
		{
			get { return generator; }
		}

		/// <summary>
		/// The settings of this text in a box of the extents. The stand-in's canvases do not scale.
		/// </summary>
		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			return new TextGenerationSettings { fontSize = fontSize, scaleFactor = 1f, generationExtents = extents };
		}
	}
}
