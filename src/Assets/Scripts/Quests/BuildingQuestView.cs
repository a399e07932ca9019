/*
 * Shows a building upgrade quest bubble. It activates the icon for the quest type, fills the price
 * section against the player's funds, and uses the repair color set when a repair quest is
 * enabled.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews;
using BoardKings.GUI.MainPanel;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
    public class BuildingQuestView : BaseBuildingQuestView
    {
        [SerializeField]
        private Image[] _questIcons;

        [SerializeField]
        protected RegularUpgradeListItemPricingSection _resourceDisplay;

        [SerializeField]
        protected QuestViewColorData _fixQuestColors;

        protected override void ApplyColors(bool isEnabled)
        {
            // Repair quests use the repair palette only while enabled; a disabled repair quest,
            // like every other type, takes the base colors. The stroke images keep their colors in
            // both paths.
            if (_questData.UpgradeData.QuestType == QuestType.Repair && isEnabled)
            {
                _buyButtonText.color = _fixQuestColors.ButtonTextColor;
                _questFill.color = _fixQuestColors.QuestFillColor;
                _questPointerFill.color = _fixQuestColors.QuestFillColor;
                return;
            }

            base.ApplyColors(isEnabled);
        }

        /// <summary>
        /// currentScore is not used here; the section compares the upgrade's own price with the
        /// funds passed in.
        /// </summary>
        public override void UpdateAvailableFunds(BKResource availableFunds, int currentScore = 0)
        {
            _resourceDisplay.Populate(QuestData.UpgradeData.Price, availableFunds);
        }

        protected override void ApplyQuestIcon()
        {
            ApplyQuestType(QuestData.UpgradeData.QuestType);
        }

        private void ApplyQuestType(QuestType questType)
        {
            // The enum value is the array index, so _questIcons must hold one icon per QuestType
            // in enum order; for example, a value of 2 shows the third icon. Every icon is hidden
            // first, so only the chosen one stays active.
            var index = (byte)questType;

            foreach (var questIcon in _questIcons)
            {
                questIcon.gameObject.SetActive(false);
            }

            _questIcons[index].gameObject.SetActive(true);
        }
    }
}
