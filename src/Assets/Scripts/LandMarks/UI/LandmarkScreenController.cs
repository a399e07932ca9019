/*
 * Fills one landmark detail screen with name, ability, trigger and tile-count text. It switches
 * between that content and a loading view, and narrows its width once for the screen aspect ratio.
 */
using BoardKings.GUI.Shop;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.Landmarks.UI
{
    public class LandmarkScreenController : MonoBehaviour, IScreenUIAdjustable
    {
        private const string TILE_2 = "2 TILES";
        private const string TILE_1 = "1 TILE";

        [SerializeField]
        private GameObject _screenContainer;

        [SerializeField]
        private GameObject _loading;

        [SerializeField]
        private Text _nameLabel;

        [SerializeField]
        private Text _abilityLabel;

        [SerializeField]
        private Text _triggerLabel;

        [SerializeField]
        private Text _requirementLabel;
        
        [SerializeField]
        private SaleBadgeController _badgeController;

        /// <summary>
        /// Zero means not yet adjusted. Once set to a non-zero size, later calls leave the rect
        /// alone.
        /// </summary>
        private Vector2 _adjustedScreenSizeDeltaX = Vector2.zero;

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            RectTransform rectTransform = transform as RectTransform;

            if (_adjustedScreenSizeDeltaX == Vector2.zero)
            {
                // The width is divided by the golden aspect ratio and the height is kept. Example:
                // width 600 with a ratio of 1.5 becomes 400.
                _adjustedScreenSizeDeltaX = new Vector2(rectTransform.sizeDelta.x * (1f / canvasScreenManager.GoldenAspectRatio), rectTransform.sizeDelta.y);
                rectTransform.sizeDelta = _adjustedScreenSizeDeltaX;
            }
        }

        public void EnableScreen(bool enable)
        {
            // The content and the loading view are always set opposite to each other.
            _screenContainer.SafeSetActive(enable);
            _loading.SafeSetActive(!enable);
        }

        public void PopulateScreen(LandmarkListItemModel landmarkModel)
        {
            _nameLabel.text = landmarkModel.MetaData.Name.ToUpperInvariant();
            _abilityLabel.text = landmarkModel.MetaData.SpecialAbility;
            _triggerLabel.text = landmarkModel.MetaData.Trigger.ToUpperInvariant();
            // Exactly 2 tiles shows the two-tile text; any other count shows the one-tile text.
            _requirementLabel.text = landmarkModel.MetaData.NumberOfTiles == 2 ? TILE_2 : TILE_1;
        }
    }
}
