/*
 * View for the mayor bunny quest bubble. It shows the player's level, switches between regular,
 * locked and place-landmark content depending on whether the upgrade's target progress is met and
 * whether landmarks can be auto-placed, colors the buy button by affordability, and fills the
 * price display from the upgrade price and the player's funds.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
    public class MayorBunnyQuestView : BaseBunnyQuestView
    {
        [SerializeField] private Text _levelText;
        [SerializeField] private GameObject _lockIcon;

        [SerializeField] private GameObject _regularContent;
        [SerializeField] private GameObject _lockedContent;
        [SerializeField] private GameObject _placeLandmarkContent;

        [SerializeField] private Color _regularButtonColor;
        [SerializeField] private Color _regularButtonShineColor;
        [SerializeField] private Color _regularButtonTextColor;
        [SerializeField] private Color _gemsButtonColor;
        [SerializeField] private Color _gemsButtonShineColor;
        [SerializeField] private Color _gemButtonTextColor;

        [SerializeField] private Image _buttonImage;
        [SerializeField] private Image _buttonShineImage;
        [SerializeField] private Image _landmarkButton;

        [SerializeField] private RegularUpgradeListItemPricingSection _resourceDisplay;

        public BuildingUpgradeData UpgradeData { get; private set; }
        public bool IsAutoPlaceLandmarkMode { get; private set; }

        /// <summary>
        /// Last applied affordability, so that repeated calls with the same value do not recolor
        /// the button.
        /// </summary>
        private BuildingAffordableType _lastAffordability;

        public override void Setup(BuildingUpgradeData upgradeData, Transform bunnyTransform, int playerLevel)
        {
            base.Setup(upgradeData, bunnyTransform, playerLevel);
            UpgradeData = upgradeData;

            SetLevelText(playerLevel);
            InternalSetup(bunnyTransform);
        }

        public void UpdateViewAffordability(BuildingAffordableType affordability)
        {
            if (_lastAffordability == affordability)
            {
                return;
            }

            _lastAffordability = affordability;

            // Gem colors are used only for AffordableWithGems; every other value gets the regular
            // colors.
            var affordableWithGems = affordability == BuildingAffordableType.AffordableWithGems;
            _buttonImage.color = affordableWithGems ? _gemsButtonColor : _regularButtonColor;
            _buttonShineImage.color = affordableWithGems ? _gemsButtonShineColor : _regularButtonShineColor;
            _buyButtonText.color = affordableWithGems ? _gemButtonTextColor : _regularButtonTextColor;
        }

        public void UpdateViewAvailability(int currentProgress, bool canAutoPlaceLandmarks)
        {
            // Null upgrade data counts as conditions not met.
            bool conditionsMet = UpgradeData != null && currentProgress >= UpgradeData.TargetProgress;
            SetAvailability(conditionsMet, canAutoPlaceLandmarks);
        }

        public void UpdateAvailableFunds(BKResource availableFunds)
        {
            // No-op until Setup has supplied upgrade data.
            if (UpgradeData == null)
            {
                return;
            }

            UpdateAvailableFunds(UpgradeData.Price, availableFunds);
        }

        public void UpdateAvailableFunds(BKResource price, BKResource availableFunds)
        {
            _resourceDisplay.Populate(price, availableFunds);
        }

        protected override void ApplyColors(bool isEnabled)
        {
            
        }

        private void SetLevelText(int level)
        {
            // The level is shown one higher, so 0 displays as "1".
            _levelText.text = (level + 1).ToString();
        }

        private void SetAvailability(bool conditionsMet, bool canAutoPlaceLandmarks)
        {
            // Met conditions show the regular content and the level. Unmet conditions with
            // auto-place allowed switch to landmark mode, with the landmark button and without the
            // quest stroke. Unmet conditions without it show the locked content and the lock icon.
            IsAutoPlaceLandmarkMode = !conditionsMet && canAutoPlaceLandmarks;
            GameObjectUtils.SafeSetActive(_levelText.gameObject, conditionsMet);
            GameObjectUtils.SafeSetActive(_lockIcon, !conditionsMet && !canAutoPlaceLandmarks);
            GameObjectUtils.SafeSetActive(_landmarkButton.gameObject, IsAutoPlaceLandmarkMode);
            GameObjectUtils.SafeSetActive(_questStroke.gameObject, !IsAutoPlaceLandmarkMode);
            GameObjectUtils.SafeSetActive(_regularContent, conditionsMet);
            GameObjectUtils.SafeSetActive(_lockedContent, !conditionsMet && !canAutoPlaceLandmarks);
            GameObjectUtils.SafeSetActive(_placeLandmarkContent, IsAutoPlaceLandmarkMode);
        }

        public void OpenLandmarkPopup()
        {
            // Opens the bubble through the base view.
            OpenBubble();
        }
    }
}
