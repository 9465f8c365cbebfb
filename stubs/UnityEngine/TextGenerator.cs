// Stand-in for the engine's TextGenerator and TextGenerationSettings: a fixed advance per character.
namespace UnityEngine
{
	public struct TextGenerationSettings
	{
		public int fontSize;
		public float scaleFactor;
		public Vector2 generationExtents;
	}

	public sealed class TextGenerator
	{
		/// <summary>
		/// Half the font size a character, at the settings' scale.
		/// </summary>
		public float GetPreferredWidth(string str, TextGenerationSettings settings)
		{
			return str == null ? 0f : str.Length * settings.fontSize * 0.5f * settings.scaleFactor;
		}
	}
}
