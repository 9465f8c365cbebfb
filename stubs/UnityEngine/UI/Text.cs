// Stand-in for the engine's UI Text: it holds its text and style.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		public string text = "";
		public FontStyle fontStyle;
	}
}
