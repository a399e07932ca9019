/*
 * Mediates the police chief bunny. It shows the quest only when the base rule allows it and the
 * police refresh offer price is zero or more. It re-evaluates that visibility whenever the refresh
 * offer settings signal fires.
 */
using BoardKings.Police;
using BoardKings.Police.Signals;
using BoardKings.QuestBunnies;
using strange.extensions.mediation.impl;

namespace BoardKings.DependencyBunnies
{
    public class PoliceChiefDependencyBunnyMediator : BaseActorBunnyMediator
    {
        [Inject]
        public PoliceChiefDependencyBunnyView PoliceChiefDependencyBunnyView { get; private set; }
        [Inject]
        public PoliceRefreshOfferSettingsChangedSignal PoliceRefreshOfferSettingsChangedSignal { get; private set; }
        [Inject]
        public ILocalPlayerPoliceModel PoliceModel { get; private set; }
        
        public override BaseActorBunnyView DependencyBunnyMediatedView => PoliceChiefDependencyBunnyView;
        
        public override void OnRegister()
        {
            base.OnRegister();
            PoliceRefreshOfferSettingsChangedSignal.AddListener(OnPoliceRefreshOfferSettingsChanged);
        }
        
        public override void OnRemove()
        {
            base.OnRemove();
            PoliceRefreshOfferSettingsChangedSignal.RemoveListener(OnPoliceRefreshOfferSettingsChanged);
        }

        protected override bool ShouldShowQuest()
        {
            // A negative price hides the quest; a price of 0 still shows it.
            return base.ShouldShowQuest() && PoliceModel.PoliceRefreshOfferPrice >= 0;
        }

        private void OnPoliceRefreshOfferSettingsChanged()
        {
            // Recomputes visibility through ShouldShowQuest with the current price.
            SetQuestVisibilty();
        }
    }
}
