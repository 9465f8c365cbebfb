/*
 * Composites top over bottom with the alpha "over" operator and returns a new texture the size of
 * bottom. First, every pure-black pixel of top is made fully transparent in place, so black acts
 * as a key colour. Then each bottom pixel is blended with the top pixel shifted right by half the
 * gap between the screen width and AspectRatioHandler.width.
 */
using UnityEngine;

public static class ImageHelpers
{
    public static Texture2D AlphaBlend(this Texture2D bottom, Texture2D top)
    {
        Color[] bottomPixels = bottom.GetPixels();
        Color[] topPixels = top.GetPixels();

        for (int x = 0; x < top.width; x++)
        {
            for (int y = 0; y < top.height; y++)
            {
                Color pixle = top.GetPixel(x, y);
                if (pixle == Color.black)
                {
                    pixle.a = 0f;
                    top.SetPixel(x, y, pixle);
                }
            }
        }

        int startIndex = (Screen.width - AspectRatioHandler.width) / 2;
        Texture2D final = new Texture2D(bottom.width, bottom.height);

        for (int x = 0; x < bottom.width; x++)
        {
            int topIndex = startIndex + x;

            for (int y = 0; y < bottom.height; y++)
            {
                Color bgColor = bottom.GetPixel(x, y);
                Color wmColor = top.GetPixel(topIndex, y);

                float wma = wmColor.a;
                float wmia = 1f - wmColor.a;

                // If the background has to be shown
                // Calculate the resultant alpha where other overlapping images have been showed already
                var finalAlpha = wma + (wmia * bgColor.a);
                // Colours are weighted by their alphas and divided by the resulting alpha. When
                // both pixels are transparent that divisor is zero, so clear black is used
                // instead.
                Color finalColor = finalAlpha > 0f ? ((wmColor * wma) + (bgColor * bgColor.a * wmia)) / finalAlpha : new Color(0f, 0f, 0f, 0f);
                finalColor.a = finalAlpha;

                final.SetPixel(x, y, finalColor);
            }
        }

        final.Apply();

        return final;
    }
}
