/*
 * Passes the Facebook connect bonus amounts to the rewards view and turns its connect click into a
 * ConnectToFacebookSignal dispatch. Initialize fills the values at once when the login settings
 * are ready. Otherwise it waits for their ready signal. The click listener is added on register
 * and removed on remove.
 */
using BoardKings.External.Facebook.Signals;
using BoardKings.LoginSettings;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.FacebookRewardsComponent
{
    public class FacebookRewardsComponentMediator : Mediator
    {
        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public ConnectToFacebookSignal ConnectToFacebookSignal { get; private set; }

        [Inject]
        public FacebookRewardsComponentView MediatedFacebookRewardsComponentView { get; private set; }

        [PostConstruct]
        public void Initialize()
        {
            if (LoginSettingsModel.IsInitialized == false)
            {
                // AddOnce, so SetValues runs a single time when the settings become ready.
                LoginSettingsModel.LoginSettingsReadySignal.AddOnce(SetValues);
            }
            else
            {
                SetValues();
            }
        }

        public override void OnRegister()
        {
            MediatedFacebookRewardsComponentView.ConnectToFacebookClickedSignal.AddListener(ConnectButtonClicked);
        }

        public override void OnRemove()
        {
            MediatedFacebookRewardsComponentView.ConnectToFacebookClickedSignal.RemoveListener(ConnectButtonClicked);
        }

        private void SetValues()
        {
            var rewards = LoginSettingsModel.GetFacebookConnectBonuses();
            // The Keys amount is shown as the coin bonus; the view narrows it to int.
            MediatedFacebookRewardsComponentView.SetRewardValues(rewards.Keys, rewards.PremiumCurrency, rewards.Energy);
        }

        private void ConnectButtonClicked()
        {
            ConnectToFacebookSignal.Dispatch();
        }
    }
}
