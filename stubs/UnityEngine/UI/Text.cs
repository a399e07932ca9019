// Stand-in for Unity's engine (UnityEngine.UI): Text keeps its string and settings; sizes are estimated from the font size.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public virtual float preferredWidth { get { return new TextGenerator().GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)); } }
        public virtual float preferredHeight
        {
            get
            {
                var extents = rectTransform != null ? rectTransform.rect.size : Vector2.zero;
                return new TextGenerator().GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(extents.x, 0f)));
            }
        }
        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                font = font, fontSize = fontSize, fontStyle = fontStyle, lineSpacing = lineSpacing, richText = supportRichText,
                textAnchor = alignment, resizeTextForBestFit = resizeTextForBestFit, color = color, scaleFactor = 1f,
                generationExtents = extents, horizontalOverflow = horizontalOverflow, verticalOverflow = verticalOverflow,
                pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f)
            };
        }
    }
}
