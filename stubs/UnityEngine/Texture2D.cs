// Stand-in for the engine's Texture2D, Sprite and TextAsset: a texture holds its pixels (row 0 at
// the bottom, as in the engine); LoadImage, EncodeToPNG and EncodeToJPG go through SkiaSharp.
using System;
using SkiaSharp;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA32 = 4
	}

	public class Texture : Object
	{
	}

	/// <summary>
	/// A texture that a camera renders into; the stand-in keeps only its colours.
	/// </summary>
	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active;

		internal readonly int width, height;
		internal readonly Color[] pixels;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		internal void Fill(Color color)
		{
			System.Array.Fill(pixels, color);
		}
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public int width { get; private set; }

		public int height { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			Resize(width, height);
		}

		void Resize(int w, int h)
		{
			width = w;
			height = h;
			pixels = new Color[w * h];
		}

		/// <summary>
		/// Copies a block of the active render texture into the texture at the given place.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			if (from == null)
				return;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if (sx < from.width && sy < from.height && dx < width && dy < height)
						pixels[dy * width + dx] = from.pixels[sy * from.width + sx];
				}
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		/// <summary>
		/// Coordinates outside the texture wrap round, as the engine's default wrap mode does.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			x = ((x % width) + width) % width;
			y = ((y % height) + height) % height;
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && x < width && y >= 0 && y < height)
			{
				pixels[y * width + x] = color;
			}
		}

		public void Apply()
		{
		}

		/// <summary>
		/// Decodes a PNG or JPG into the texture, which takes the image's size; false, with the
		/// texture left as it was, when the bytes are not an image.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			using (SKBitmap bitmap = SKBitmap.Decode(data))
			{
				if (bitmap == null)
				{
					return false;
				}
				Resize(bitmap.Width, bitmap.Height);
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						SKColor c = bitmap.GetPixel(x, height - 1 - y);
						pixels[y * width + x] = new Color(c.Red / 255f, c.Green / 255f, c.Blue / 255f, c.Alpha / 255f);
					}
				}
			}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			return Encode(SKEncodedImageFormat.Png, 100);
		}

		public byte[] EncodeToJPG()
		{
			return Encode(SKEncodedImageFormat.Jpeg, 75);
		}

		byte[] Encode(SKEncodedImageFormat format, int quality)
		{
			using (SKBitmap bitmap = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Unpremul))
			{
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						Color c = pixels[y * width + x];
						bitmap.SetPixel(x, height - 1 - y, new SKColor(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a)));
					}
				}
				using (SKData encoded = bitmap.Encode(format, quality))
				{
					return encoded.ToArray();
				}
			}
		}

		static byte Byte(float f)
		{
			return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public Rect rect { get; private set; }

		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot };
		}
	}

	public class TextAsset : Object
	{
	}
}
