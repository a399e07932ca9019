// Stand-in for Unity's engine (UnityEngine): fonts and text generation; a glyph is taken to be half the font size wide.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool resizeTextForBestFit;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    public sealed class TextGenerator
    {
        static string[] Lines(string text, TextGenerationSettings settings)
        {
            text = text ?? "";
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
            float wrapAt = settings.horizontalOverflow == HorizontalWrapMode.Wrap ? settings.generationExtents.x : 0f;
            int count = 0;
            foreach (var line in Lines(str, settings))
                count += wrapAt > 0f ? Math.Max(1, (int)Math.Ceiling(line.Length * GlyphWidth(settings) / wrapAt)) : 1;
            return count * Math.Max(settings.fontSize, 1) * (settings.lineSpacing <= 0f ? 1f : settings.lineSpacing);
        }
    }
}
