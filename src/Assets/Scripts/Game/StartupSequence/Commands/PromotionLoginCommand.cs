/*
 * Startup step that, outside the tutorial, asks the game server for promotional popups. On an OK
 * result it hands them to the promotion manager and stores the navigation button offer on the
 * navigation service. Release sits in Finally, so the command ends whether the request succeeds,
 * returns another status or fails.
 */
using BoardKings.Game.Communication;
using BoardKings.GUI.Popup.Communication;
using BoardKings.Navigation;
using BoardKings.Player;
using BoardKings.Promotion;
using MideRel.Extensions;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class PromotionLoginCommand : BaseStartupCommand
    {
        
        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public INavigationService NavigationService { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IPromotionManager PromotionManager { get; set; }

        private PromotionPopupData[] PopupData;

        protected override void InternalExecute(bool forceFail)
        {
            if (PlayerModel.IsOnTutorial)
            {
                return;
            }

            Retain();

            GameServerMediatorService
                .PromotionalPopupSetup()
                .Then((ServerResponsePromotionalPopups response) =>
                {
                    // Any other status leaves the popups and the navigation offer as they were.
                    if (response.Result == ServerResponseStatusType.OK)
                    {
                        PopupData = response.PromotionalPopups;
                        InitializePromotionPopups();
                        NavigationService.LoginNavigationOffer = response.NavigationButtonOffer;
                    }
                })
                .Finally(Release);
        }

        void InitializePromotionPopups()
        {
            // Null or empty popup data skips initialization, and with it the reusable flag for the
            // challenge popup below.
            if (PopupData.IsNullOrEmpty()) return;
            
            ServerResponseLogin login = LoginContext.LoginResponse;
            PromotionManager.InitializeSequentialPopups(PopupData);

            // Only the challenge's start popup, when both the challenge data and the popup are
            // present, is marked reusable.
            if (login.ChallengeLoginData != null && login.ChallengeLoginData.StartPopup != null)
            {
                PromotionManager.SetIsReusable(login.ChallengeLoginData.StartPopup.PromoPopupID, true);
            }
        }
    }
}
