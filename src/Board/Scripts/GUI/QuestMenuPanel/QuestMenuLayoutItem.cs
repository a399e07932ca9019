/*
 * Fills a quest menu entry that tracks collected bricks toward a target. From the upgrade data it
 * chooses between the lock, buy and complete buttons, picks the description line and shows a
 * balance/required counter with a matching progress slider.
 */
using BoardKings.Building;
using BoardKings.Utils;

using UnityEngine;
using UnityEngine.UI;

using strange.extensions.signal.impl;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuLayoutItem : BaseQuestMenuItem
    {
        private const string ITEMS_COUNTER_FORMAT = "{0}/{1}";
        private const string BRICKS_MISSING_DESCRIPTION = "COLLECT BRICKS TO MOVE TO THE NEW BOARD";
        private const string BRICKS_COLLECTED_DESCRIPTION = "YAY! ALL BRICKS COLLECTED";

        [SerializeField]
        private Image _fadeBack;
        [SerializeField]
        private Text _itemsCounter;
        [SerializeField]
        private Text _descriptionLabel;
        [SerializeField]
        private Slider _progressSlider;
        [SerializeField]
        private BaseQuestMenuButton _lockButton;
        [SerializeField]
        private BaseQuestMenuButton _buyButton;
        [SerializeField]
        private BaseQuestMenuButton _completeButton;

        public override void Initialize(QuestItemPayload payload, Signal<BaseQuestMenuItem> questPressedSignal)
        {
            base.Initialize(payload, questPressedSignal);
            bool shouldLock = payload.UpgradeData.TargetProgress > payload.UpgradeData.CurrentProgress;
            // For sale once collected items reach the requirement; lock still takes priority over
            // both buy and complete.
            bool isForSale = payload.UpgradeData.QuestItemsBalance >= payload.UpgradeData.QuestItemsRequired;

            // The buy button is initialized even when it ends up hidden.
            _buyButton.Initialize(payload);
            _buyButton.gameObject.SetActive(!isForSale && !shouldLock);
            _lockButton.gameObject.SetActive(shouldLock);
            _completeButton.gameObject.SetActive(!shouldLock && isForSale);
            // Priority is lock, then complete when enough bricks are collected, else buy, which
            // matches the single button activated above.
            _selectedButton = shouldLock ? _lockButton : (isForSale ? _completeButton : _buyButton);
            _descriptionLabel.text = isForSale ? BRICKS_COLLECTED_DESCRIPTION : BRICKS_MISSING_DESCRIPTION;

            _itemsCounter.text = string.Format(ITEMS_COUNTER_FORMAT, payload.UpgradeData.QuestItemsBalance, payload.UpgradeData.QuestItemsRequired);
            // Fill ratio: 3 of 5 bricks gives 0.6, and Unity's Slider clamps the value to its
            // range.
            _progressSlider.value = (float)payload.UpgradeData.QuestItemsBalance / (float)payload.UpgradeData.QuestItemsRequired;
        }
    }
}
