/*
 * Colour setters for UI images. SafeSetColor skips a null image, and SetAlpha changes only the
 * alpha, keeping the RGB.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils
{
    public static class ImageUtils
    {
        public static void SafeSetColor(Image image, Color color)
        {
            if (image != null)
            {
                image.color = color;
            }
        }

        public static void SetAlpha(this Image image, float alpha)
        {
            Color color = image.color;
            color.a = alpha;
            image.color = color;
        }
    }
}
