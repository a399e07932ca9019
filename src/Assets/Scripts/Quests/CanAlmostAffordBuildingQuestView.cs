using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Player.Signals;
using strange.extensions.mediation.impl;

namespace BoardKings.Quests
{
    public class CanAlmostAffordBuildingQuestView : BuildingQuestView
    {
        public void UpdateAvailableFunds(BKResource price, BKResource availableFunds)
        {
            _resourceDisplay.Populate(price, availableFunds);
        }

        protected override void ApplyDefaultAnimatorState()
        {

        }

        protected override void UpdateAnimationBigQuestState()
        {

        }

        protected override void UpdateAnimationHoveringState()
        {

        }
    }
}
