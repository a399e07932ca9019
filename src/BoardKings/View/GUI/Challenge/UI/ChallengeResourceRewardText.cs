/*
 * Lays out one reward entry as either a resource amount with an icon or a sticker-pack badge,
 * sizing itself to fit. SetupResource picks font and icon sizes, measures the text, places the
 * icon after it and stores the combined size. SetupSticker takes its size from the sticker holder.
 * Either path writes the result to PreferredWidth, PreferredHeight and the element's own size.
 */
using BoardKings.GUI.Economy;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Challenge
{
    public class ChallengeResourceRewardText : BasicRewardLayoutElement
    {
        public enum ResourceRewardVisualSize
        {
            Regular,
            Big,
            Medium
        }

        /// <summary>
        /// Padding added to the text rect's width and height beyond the measured size.
        /// </summary>
        private const float SIZE_BUFFER = 5f;

        [SerializeField]
        private ResourceTypeRichAmountView _amountView;
        [SerializeField]
        private RectTransform _resourceHolder;
        [SerializeField]
        private DyanmicChallengeRewardStickerPackBadge _stickerPackBadge;
        [SerializeField]
        private RectTransform _stickerPackHolder;
        [SerializeField]
        private Text _resourceText;
        [SerializeField]
        private RectTransform _resourceIcon;
        [SerializeField]
        private Image _resourceIconImage;
        [SerializeField]
        private float _spacing;

        [SerializeField]
        private Vector2 _regularIconSize;
        [SerializeField]
        private Vector2 _bigIconSize;
        [SerializeField]
        private int _regularTextSize;
        [SerializeField]
        private int _bigTextSize;

        public Vector3 ResourceIconPosition { get { return _resourceIcon.gameObject.transform.position; } }

        public void SetupResource(string text, ResourceType resourceType, ResourceRewardVisualSize rewardSize, Vector2 maxSize)
        {
            GameObjectUtils.SafeSetActive(_resourceHolder.gameObject, true);
            GameObjectUtils.SafeSetActive(_stickerPackHolder.gameObject, false);

            _amountView.Draw(resourceType, text);
            
            SetSizes(text, rewardSize);
            CalculateSizes(text, maxSize);
        }

        public void SetupSticker(StickerPackBadgeVisualData stickerPackData, Vector2 maxSize)
        {
            GameObjectUtils.SafeSetActive(_resourceHolder.gameObject, false);

            // Null data hides both holders and leaves PreferredWidth and PreferredHeight at their
            // previous values.
            if (stickerPackData == null)
            {
                GameObjectUtils.SafeSetActive(_stickerPackHolder.gameObject, false);
                return;
            }

            GameObjectUtils.SafeSetActive(_stickerPackHolder.gameObject, true);
            _stickerPackBadge.Initialize(stickerPackData);

            PreferredWidth = _stickerPackHolder.sizeDelta.x;
            PreferredHeight = _stickerPackHolder.sizeDelta.y;
            CachedTransform.sizeDelta = new Vector2(PreferredWidth, PreferredHeight);
        }

        private void SetSizes(string text, ResourceRewardVisualSize rewardSize)
        {
            // Any size other than Regular, including Medium, uses the big font and icon size.
            _resourceText.fontSize = rewardSize == ResourceRewardVisualSize.Regular ? _regularTextSize : _bigTextSize;
            _resourceIcon.sizeDelta = rewardSize == ResourceRewardVisualSize.Regular ? _regularIconSize : _bigIconSize;
        }

        private void CalculateSizes(string text, Vector2 maxSize)
        {
            // The text rect is set to maxSize before measuring, so the text is measured against
            // the allowed bounds.
            _resourceText.rectTransform.sizeDelta = maxSize;

            var textSize = CalculateTextPreferredSize(text, _resourceText, maxSize);
            var textWidth = textSize.x;
            var textHeight = textSize.y;
            // Spacing between text and icon is added only when there is text; empty text puts the
            // icon at x 0 and makes the width equal the icon width.
            var extraSpacing = textWidth > 0 ? _spacing : 0;

            _resourceText.rectTransform.sizeDelta = new Vector2(textWidth + SIZE_BUFFER + extraSpacing, textHeight + SIZE_BUFFER);
            _resourceIcon.anchoredPosition = new Vector2(textWidth + extraSpacing, 0);

            // For example, text 40x24 with spacing 8 and a 30x30 icon gives a text rect of 53x29
            // and places the icon at x 48. The preferred size is 78x30, the height being the
            // larger of text and icon.
            PreferredWidth = textWidth + _resourceIcon.sizeDelta.x + extraSpacing;
            PreferredHeight = textHeight > _resourceIcon.sizeDelta.y ? textHeight : _resourceIcon.sizeDelta.y;
            CachedTransform.sizeDelta = new Vector2(PreferredWidth, PreferredHeight);
        }
    }
}
