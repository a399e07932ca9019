/*
 * Base for reward widgets that report their own preferred size to a custom layout: subclasses set
 * PreferredWidth and PreferredHeight and measure text with CalculateTextPreferredSize.
 */
using BoardKings.Utils.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Challenge
{
    public class BasicRewardLayoutElement : MonoBehaviour, IAdvancedLayoutElement
    {
        private RectTransform _rectTransform;

        public RectTransform CachedTransform
        {
            get
            {
                // The RectTransform is looked up on first use and then cached.
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }

                return _rectTransform;
            }
        }

        public float PreferredHeight { get; protected set; }
        public float PreferredWidth { get; protected set; }

        protected Vector2 CalculateTextPreferredSize(string text, Text textElement, Vector2 maxSize)
        {
            var textGenerator = new TextGenerator();
            var generationSettings = textElement.GetGenerationSettings(maxSize);
            // The scale factor is forced to 1 so the measured sizes are not multiplied by the
            // canvas scale.
            generationSettings.scaleFactor = 1;

            var preferredWidth = textGenerator.GetPreferredWidth(text, generationSettings);
            var preferredHeight = textGenerator.GetPreferredHeight(text, generationSettings);
            return new Vector2(preferredWidth, preferredHeight);
        }
    }
}
