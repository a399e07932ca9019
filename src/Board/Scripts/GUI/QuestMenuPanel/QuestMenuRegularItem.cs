/*
 * After the base class setup, picks which one of three purchase buttons a quest menu item shows,
 * and passes the payload on to that button alone.
 */
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuRegularItem : BaseQuestMenuItem
    {
        [SerializeField]
        private Animator _itemAnimator;
        [SerializeField]
        private BaseQuestMenuButton _buyButton;
        [SerializeField]
        private BaseQuestMenuButton _buyWithGemsButton;
        [SerializeField]
        private BaseQuestMenuButton _occupiedButton;

        public Animator ItemAnimator
        {
            get { return _itemAnimator; }
        }

        public override void Initialize(QuestItemPayload payload, strange.extensions.signal.impl.Signal<BaseQuestMenuItem> questPressedSignal)
        {
            base.Initialize(payload, questPressedSignal);

            // Checks run in priority order: an occupied building shows the occupied button even
            // when gem filling would apply, and the plain buy button is the fallback.
            if (payload.BuildingData.OccupiedBy != null)
            {
                _selectedButton = _occupiedButton;
            }
            else if (payload.QuestModel.IsEligibleForGemFiller(payload.UpgradeData, payload.PlayerResources))
            {
                _selectedButton = _buyWithGemsButton;
            }
            else
            {
                _selectedButton = _buyButton;
            }

            // Every button is toggled, not just the chosen one, so an item initialized again hides
            // whichever button it showed before.
            _buyButton.gameObject.SafeSetActive(_selectedButton == _buyButton);
            _buyWithGemsButton.gameObject.SafeSetActive(_selectedButton == _buyWithGemsButton);
            _occupiedButton.gameObject.SafeSetActive(_selectedButton == _occupiedButton);
            _selectedButton.Initialize(payload);
        }
    }
}
