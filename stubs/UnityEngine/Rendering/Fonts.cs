// Stand-in for Unity's engine (UnityEngine): text generation; a glyph is taken to be half the font size wide and a line as high as the font size.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public bool richText;
        public float scaleFactor;
        public Vector2 generationExtents;
    }

    public sealed class TextGenerator
    {
        static string[] Lines(string text, TextGenerationSettings settings)
        {
            text = text ?? "";
            // Strips every bracketed run as a tag here, while Unity shows text that is not a
            // recognized tag as it stands.
            if (settings.richText) text = Regex.Replace(text, "<[^<>]*>", "");
            return text.Split('\n');
        }

        static float GlyphWidth(TextGenerationSettings settings) { return Math.Max(settings.fontSize, 1) * 0.5f; }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            int longest = 0;
            foreach (var line in Lines(str, settings)) longest = Math.Max(longest, line.Length);
            return longest * GlyphWidth(settings);
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            float wrapAt = settings.generationExtents.x;
            int count = 0;
            foreach (var line in Lines(str, settings))
                count += wrapAt > 0f ? Math.Max(1, (int)Math.Ceiling(line.Length * GlyphWidth(settings) / wrapAt)) : 1;
            return count * Math.Max(settings.fontSize, 1);
        }
    }
}
