/*
 * Sets up a quest menu entry that depends on upgrade progress, showing exactly one of three
 * buttons and recording it as the selected button. A lock button appears while target progress
 * exceeds current progress. Otherwise the quest model decides whether the player qualifies for the
 * gem filler, and either the gem purchase button or the regular buy button is initialized and
 * shown.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuDependancyItem : BaseQuestMenuItem
    {
        [SerializeField]
        private Image _fadeBack;
        [SerializeField]
        private BaseQuestMenuButton _lockButton;
        [SerializeField]
        private BaseQuestMenuButton _buyButton;
        [SerializeField]
        private BaseQuestMenuButton _buyWithGemsButtons;

        public override void Initialize(QuestItemPayload payload, strange.extensions.signal.impl.Signal<BaseQuestMenuItem> questPressedSignal)
        {
            base.Initialize(payload, questPressedSignal);
            SetupButtons(payload);
        }

        private void SetupButtons(QuestItemPayload payload)
        {
            // Locked while progress is short of its target, e.g. target 3 with current 2; equal or
            // higher progress unlocks.
            bool isLocked = (payload.UpgradeData.TargetProgress > payload.UpgradeData.CurrentProgress);
            if(isLocked)
            {
                // The lock button is only shown, not initialized with the payload.
                _lockButton.gameObject.SafeSetActive(true);
                _buyButton.gameObject.SafeSetActive(false);
                _buyWithGemsButtons.gameObject.SafeSetActive(false);
                _selectedButton = _lockButton;
            }
            else
            {
                bool shouldUseGemFiller = payload.QuestModel.IsEligibleForGemFiller(payload.UpgradeData, payload.PlayerResources);
                BaseQuestMenuButton relevantButton = shouldUseGemFiller ? _buyWithGemsButtons : _buyButton;
                // The button not chosen is hidden, so only one purchase option is visible.
                BaseQuestMenuButton irrelevantButton = shouldUseGemFiller ? _buyButton : _buyWithGemsButtons;
                InitializeButton(relevantButton, irrelevantButton, payload);
                _selectedButton = relevantButton;
            }
        }

        private void InitializeButton(BaseQuestMenuButton relevantButton, BaseQuestMenuButton irrelevantButton, QuestItemPayload payload)
        {
            relevantButton.Initialize(payload);
            relevantButton.gameObject.SafeSetActive(true);
            irrelevantButton.gameObject.SafeSetActive(false);
        }
    }
}
