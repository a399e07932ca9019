/*
 * Handles the two buttons of the train panel's no-connections view. Connect dispatches the
 * Facebook connect signal. Invite reads the invite metadata from the session's last login
 * response, sends a session analytics event tagged Travel with the share URL, and then asks the
 * share service to share the game. OnRegister and OnRemove add and remove the same two listeners.
 */
using BoardKings.Analytics.Events;
using BoardKings.Analytics;
using BoardKings.External.Facebook.Signals;
using BoardKings.Game.Session;
using BoardKings.LoginSettings;
using BoardKings.Services;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.GUI.TrainPanel
{
    public class TrainNoConnectionsMediator : BaseMediator<TrainNoConnectionsView>
    {
        [Inject]
        public ISessionModel SesionModel { get; set; }

        [Inject]
        public IShareGameService ShareGameService { get; set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public ConnectToFacebookSignal ConnectToFacebookSignal { get; private set; }

        [Inject]
        public TrainNoConnectionsView MediatedTrainNoConnectionsView { get; private set; }

        public override void OnRegister()
        {
            MediatedTrainNoConnectionsView.ConnectToFacebookClickedSignal.AddListener(ConnectButtonClicked);
            MediatedTrainNoConnectionsView.InviteAFriendClickedSignal.AddListener(InviteButtonClicked);
        }

        private void ConnectButtonClicked()
        {
            ConnectToFacebookSignal.Dispatch();
        }

        private void InviteButtonClicked()
        {
            // Requires a stored login response that carries invite metadata; the analytics event
            // is sent before the share is started.
            InviteMetaData inviteMetaData = SesionModel.LastLoginResponse.InviteMetaData;
            
            SendInviteClickedAnalyticEvent(inviteMetaData.ShareURL);

            ShareGameService.ShareGame(SesionModel.LastLoginResponse.InviteMetaData);
        }

        public override void OnRemove()
        {
            MediatedTrainNoConnectionsView.ConnectToFacebookClickedSignal.RemoveListener(ConnectButtonClicked);
            MediatedTrainNoConnectionsView.InviteAFriendClickedSignal.RemoveListener(InviteButtonClicked);
        }

        private void SendInviteClickedAnalyticEvent(string shareURL)
        {
            // The event records the share URL and marks the invite as triggered from the Travel
            // screen.
            var inviteClickedEvent =
                new BKAnalyticsEventInviteFriendClicked(shareURL,
                    BKAnalyticsEventInviteFriendClicked.TriggeredByType.Travel);
            BKAnalyticsManager.SendSessionEvent(inviteClickedEvent, false);
        }
    }
}
