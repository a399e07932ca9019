/*
 * Mediates the popup shown when Facebook cannot connect, offering two ways out. Each button both
 * closes the popup and runs its own handler. Connect reports a FacebookConnect close and
 * dispatches the Facebook connect signal. Guest reports a GuestLogin close and logs out to the
 * preloader with a device session. Opened events come from the reporting base class.
 */
using BoardKings.External.Facebook.Signals;
using BoardKings.Game;
using BoardKings.Game.Signals;

namespace BoardKings.GUI.Popup
{
    public class PopupCantConnectFacebookMediator : BaseReportingPopupMediator
    {
        private const string CONNECT_BUTTON_NAME = "connectButton";
        private const string GUEST_BUTTON_NAME = "guestButton";

        [Inject]
        public PopupCantConnectFacebookView MediatedPopupView { get; set; }

        [Inject]
        public ConnectToFacebookSignal ConnectToFacebookSignal { get; set; }

        [Inject]
        public LogoutToPreloaderSignal LogoutToPreloaderSignal { get; set; }

        protected override PopupType PopupType
        {
            get
            {
                return PopupType.CantConnectFacebook;
            }
        }

        protected override PopupView MediatedBasePopupView
        {
            get
            {
                return MediatedPopupView;
            }
        }

        protected override void OnInitialize()
        {
            PopupConfig config = new PopupConfig();
            config.SetOnClick(CONNECT_BUTTON_NAME, OnConnectClicked);

            config.SetOnClick(GUEST_BUTTON_NAME, ReconnectAsGuest);

            // Both buttons are marked click-to-close in addition to their handlers, so neither
            // handler closes the popup itself.
            config.SetClickToClose(GUEST_BUTTON_NAME);
            config.SetClickToClose(CONNECT_BUTTON_NAME);

            config.ApplyToPopup(MediatedPopupView);
        }

        private void OnConnectClicked()
        {
            ReportClosed(PopupActionType.FacebookConnect);
            ConnectToFacebookSignal.Dispatch();
        }

        private void ReconnectAsGuest()
        {
            ReportClosed(PopupActionType.GuestLogin);
            // The logout data carries BKSessionType.Device as the session type for the preloader.
            LogoutToPreloaderData logoutData = new LogoutToPreloaderData {SessionType = BKSessionType.Device};
            LogoutToPreloaderSignal.Dispatch(logoutData);
        }
    }
}
