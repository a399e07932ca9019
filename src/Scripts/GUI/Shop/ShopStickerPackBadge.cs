/*
 * Draws a sticker pack badge from a StickerPackBadgeVisualData: style sprite, title or default
 * title, rarity stars, and a sticker count with tinted outlines. Initialize subscribes to the
 * data's update event and drops the previous data's subscription, so calling Update on the data
 * redraws the badge without calling Initialize again. Null data hides the badge.
 */
using BoardKings.Utils;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Shop
{
    public class ShopStickerPackBadge : MonoBehaviour
    {
        [Header("UI Elements")] [SerializeField]
        private Image _packStyle;

        [SerializeField] private Text _title;
        [SerializeField] private GameObject _defaultTitle;
        [SerializeField] private GameObject _rarity;
        [SerializeField] private Text _countText;
        [SerializeField] private Outline[] _countOutlines;

        [Header("Stars Elements")] 
        [SerializeField] protected GameObject[] _packStars;
        /// <summary>
        /// Star counts below this threshold are treated as zero, which also switches the badge to
        /// the default title.
        /// </summary>
        [SerializeField] private int _leastStarsToShow;

        private StickerPackBadgeVisualData _visualData;

        public void Initialize(StickerPackBadgeVisualData visualData)
        {
            // Detaching from the old data first stops it from redrawing this badge after the data
            // is replaced.
            if (_visualData != null)
            {
                _visualData.VisualDataUpdated -= OnVisualDataUpdated;
            }

            if (visualData == null)
            {
                gameObject.SafeSetActive(false);
                return;
            }

            _visualData = visualData;
            _visualData.VisualDataUpdated += OnVisualDataUpdated;
            InitializeInner(visualData);
        }

        private void OnVisualDataUpdated()
        {
            InitializeInner(_visualData);
        }

        private void InitializeInner(StickerPackBadgeVisualData visualData)
        {
            // With a threshold of 2, data with 1 star becomes 0, so no stars show and only the
            // default title appears.
            var numberOfStars = visualData.NumberOfStars >= _leastStarsToShow ? visualData.NumberOfStars : 0;
            
            // The rarity block needs both a non-zero star count and a rarity text; missing either
            // falls back to the default title.
            bool defaultTitleOnly = numberOfStars <= 0 || visualData.StickersOfRarityText.IsNullOrEmpty();
            _defaultTitle.SafeSetActive(defaultTitleOnly);
            _rarity.SafeSetActive(!defaultTitleOnly);
            
            _packStyle.sprite = visualData.StyleImage;
            _packStyle.color = Color.white;
            
            gameObject.SafeSetActive(true);
            
            SetupStars(numberOfStars);
            
            _title.text = visualData.StickersOfRarityText;
            // Uses the explicit text color when one is set, otherwise the style color.
            _title.color = visualData.TextColor ?? visualData.StyleColor;
            
            // A count of zero hides the count text, and the outlines are left untouched in that
            // case.
            _countText.gameObject.SafeSetActive(visualData.StickersCount != 0);
            
            if(!_countText.gameObject.activeSelf)
                return;
            
            _countText.text = visualData.StickersCount.ToString();

            foreach (var outline in _countOutlines)
            {
                outline.effectColor = visualData.StyleColor;
            }
        }

        /// <summary>
        /// Turns on the first numberOfStars stars and turns off the rest, so 3 of 5 activates
        /// indices 0 to 2. It is virtual, so a subclass can replace this.
        /// </summary>
        protected virtual void SetupStars(int numberOfStars)
        {
            for (int i = 0; i < _packStars.Length; i++)
            {
                var star = _packStars[i];
                star.SafeSetActive(i + 1 <= numberOfStars);
            }
        }
    }
}
