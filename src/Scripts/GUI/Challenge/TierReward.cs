/*
 * Sizes a single tier reward cell, either a resource amount with an icon or a sticker pack badge.
 * It reports PreferredWidth and PreferredHeight for the surrounding layout. Each setup method
 * shows its own sub-layout, hides the other, and then measures.
 */
using BoardKings.GUI.Shop;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Challenge
{
    public class TierReward : BasicRewardLayoutElement
    {
        private const float SIZE_BUFFER = 5f;
        [SerializeField] private RectTransform _regularReward;
        [SerializeField] private RectTransform _stickersReward;
        [SerializeField] private Text _resourceText;
        [SerializeField] private Image _iconImage;
        [SerializeField] private float _regularRewardHeight;
        [SerializeField] private ShopStickerPackBadge _stickerPackBadge;

        public void SetupResource(string text, Sprite icon, Vector2 maxSize, Color textColor)
        {
            _regularReward.gameObject.SafeSetActive(true);
            _stickersReward.gameObject.SafeSetActive(false);

            _resourceText.text = text;
            _resourceText.color = textColor;
            _iconImage.sprite = icon;
            Vector2 textSize = CalculateTextPreferredSize(text, _resourceText, maxSize);
            float x = textSize.x;
            float y = textSize.y;
            float iconWidth = _iconImage.rectTransform.sizeDelta.x;

            // SIZE_BUFFER pads both text dimensions. The cell width is the padded text width when
            // the text is wider than the icon, otherwise the icon width: text 40 with icon 60
            // gives 60, and text 80 with icon 60 gives 85. The height always comes from
            // _regularRewardHeight.
            _resourceText.rectTransform.sizeDelta = new Vector2(x + SIZE_BUFFER, y + SIZE_BUFFER);
            PreferredWidth = x > iconWidth ? x + SIZE_BUFFER : iconWidth;
            PreferredHeight = _regularRewardHeight;
            CachedTransform.sizeDelta = new Vector2(PreferredWidth, PreferredHeight);
        }

        public void SetupStickers(StickerPackBadgeVisualData stickerPackData)
        {
            _regularReward.gameObject.SafeSetActive(false);
            if (stickerPackData == null)
            {
                // With no data, both sub-layouts end up hidden, and PreferredWidth,
                // PreferredHeight and the transform size keep their values from any earlier setup.
                _stickersReward.gameObject.SafeSetActive(false);
                return;
            }

            _stickersReward.gameObject.SafeSetActive(true);
            _stickerPackBadge.Initialize(stickerPackData);
            PreferredWidth = _stickersReward.sizeDelta.x;
            PreferredHeight = _stickersReward.sizeDelta.y;
            CachedTransform.sizeDelta = new Vector2(PreferredWidth, PreferredHeight);
        }
    }
}
