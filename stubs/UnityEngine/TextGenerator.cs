// Stand-in for the engine's TextGenerator and TextGenerationSettings: a fixed advance per character.
namespace UnityEngine
{
	public struct TextGenerationSettings
	{
		public int fontSize;
		public float scaleFactor;
		public Vector2 generationExtents;
		public bool generateOutOfBounds;
	}

	public enum HorizontalWrapMode
	{
		Wrap,
		Overflow
	}

	public enum VerticalWrapMode
	{
		Truncate,
		Overflow
	}

	/// <summary>
	/// A character's metrics: how far it moves the pen.
	/// </summary>
	public struct CharacterInfo
	{
		public int advance;
	}

	/// <summary>
	/// A font whose characters are each half as wide as its size.
	/// </summary>
	public sealed class Font
	{
		public void RequestCharactersInTexture(string characters, int size, FontStyle style)
		{
		}

		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			info = new CharacterInfo { advance = size / 2 };
			return true;
		}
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
