/*
 * Sets up the invite popup so that the close button, the background and the invite button each
 * close it, and the invite button also shares the game. Sharing reads the invite metadata from the
 * last login response, sends an invite-clicked analytics event with its share URL, hands the
 * metadata to the share service and clears the view context. Each show registers a close callback,
 * before the base show handling runs, that reports a Closed action.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Game.Session;
using BoardKings.LoginSettings;
using BoardKings.Services;
using BoardKings.Types;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupInviteABuddyMediator : BaseReportingPopupMediator
    {
        [Inject]
        public PopupInviteABuddyView PopupInviteABuddyView { get; private set; }
        [Inject]
        public ISessionModel SessionModel { get; set; }
        [Inject]
        public IShareGameService ShareGameService { get; set; }

        private const string INVITE_BUTTON_NAME = "inviteButton";
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string BACKGROUND_NAME = "background";

        protected override PopupType PopupType => PopupType.InviteABuddy;
        protected override PopupView MediatedBasePopupView => PopupInviteABuddyView;

        protected override void OnInitialize()
        {
            var config = new PopupConfig();
            config.SetClickToClose(CLOSE_BUTTON_NAME);
            config.SetClickToClose(BACKGROUND_NAME);
            // The invite button is registered both to close the popup and to share, so one tap
            // does both.
            config.SetClickToClose(INVITE_BUTTON_NAME);
            config.SetOnClick(INVITE_BUTTON_NAME, OnInviteClicked);
            config.ApplyToPopup(PopupInviteABuddyView);
        }

        protected override void OnPopupShown(PopupView source)
        {
            MediatedBasePopupView.RegisterOnClose(OnClose);
            base.OnPopupShown(source);
        }

        private void OnClose()
        {
            ReportClosed(PopupActionType.Closed);
        }

        private void OnInviteClicked()
        {
            InviteMetaData inviteMetaData = SessionModel.LastLoginResponse.InviteMetaData;
            SendInviteClickedAnalyticEvent(inviteMetaData.ShareURL);
            ShareGameService.ShareGame(SessionModel.LastLoginResponse.InviteMetaData);
            PopupInviteABuddyView.Context = null;
        }

        private void SendInviteClickedAnalyticEvent(string shareURL)
        {
            // The trigger is fixed as OutOfRolls for every invite sent from this popup.
            var inviteFriendClickedAnalyticsEvent =
            new BKAnalyticsEventInviteFriendClicked(
                shareURL,
                BKAnalyticsEventInviteFriendClicked.TriggeredByType.OutOfRolls);
            BKAnalyticsManager.SendSessionEvent(inviteFriendClickedAnalyticsEvent);
        }

    }
}
