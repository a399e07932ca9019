/*
 * Shows one extra perk card and tints it for an optional background colour. Initialize runs the
 * base setup, then picks outline and label colours from that colour's alpha. Appear plays the base
 * appear and calls back once a fixed delay has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using MideRel.Extensions;

namespace BoardKings.GUI.LevelUp
{
    public class ExtraPerkUIDriver : PerkUIDriver
    {
        [SerializeField]
        private Image                   _perkWhatBarImage;

        [SerializeField]
        private Outline[]               _outlines;

        private static string           WHAT_COLOR_DEFAULT = "#895A47";
        private static float            APPEAR_ANIMATION_LENGTH = 3.5f;

        /// <summary>
        /// A background with alpha above zero clears the outlines and uses white labels, with the
        /// why label in the background colour. A clear background keeps white outlines and sets the
        /// what label to the default hex colour.
        /// </summary>
        public void Initialize(BasePerkPack perkPack, Color backgroundColor,
                        Color? whatNumberColor = null, string whatNumberText = null, string whatText = null, string whyText = null)
        {
            Initialize(perkPack, whatNumberColor, whatNumberText, whatText, whyText);

            _perkWhatBarImage.color = backgroundColor;

            var hasBackgroundColor = backgroundColor.a > 0.0f;
            foreach (var outline in _outlines)
            {
                outline.effectColor = hasBackgroundColor ? Color.clear : Color.white;
            }

            if (hasBackgroundColor)
            {
                _perkWhatLabel.color = Color.white;
                _perkWhatNumberLabel.color = Color.white;
                _perkWhyLabel.color = backgroundColor;
            }
            else
            {
                Color color = Color.clear;
                // If parsing fails, the label keeps whatever value the out parameter is given.
                ColorUtility.TryParseHtmlString(WHAT_COLOR_DEFAULT, out color);
                _perkWhatLabel.color = color;
            }
        }

        /// <summary>
        /// The delay is a fixed constant and is not tied to the animator's clip length. Because it
        /// runs as a coroutine on this component, onComplete is lost if the GameObject is
        /// deactivated before APPEAR_ANIMATION_LENGTH seconds pass.
        /// </summary>
        public void Appear(System.Action onComplete)
        {
            Appear();
            StartCoroutine(DelayedCallback(onComplete, APPEAR_ANIMATION_LENGTH));
        }

        private System.Collections.IEnumerator DelayedCallback(System.Action callback, float delay)
        {
            yield return new WaitForSeconds(delay);
            callback.SafeInvoke();
        }
    }
}
