/*
 * Handles the button on the connection time-out popup. While the mediator is enabled it listens
 * for any successful request and records it in _onRequestSucceeded, which is cleared each time it
 * is enabled. On the button, if the server mediator has no queued requests and no request has
 * succeeded, the popup closes behind a transparent overlay and a full update is requested. The
 * overlay is hidden whether that update succeeds or fails. Otherwise the popup just closes.
 */
using BoardKings.Game.Communication;
using BoardKings.GUI.Overlay;

namespace BoardKings.GUI.Popup
{
    public class PopupConnectionTimeOutMediator : BaseReportingPopupMediator
    {
        /// <summary>
        /// Token from OverlayManager.Show that is needed to hide the same overlay; it is set back
        /// to null once hidden.
        /// </summary>
        private string _overlayToken;
        private bool _onRequestSucceeded;

        [Inject]
        public PopupConnectionTimeOutView PopupConnectionTimeOutView { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediator { get; private set; }

        [Inject]
        public IOverlayManager OverlayManager { get; private set; }

        [Inject]
        public IConnectivityService ConnectivityService { get; private set; }

        protected override PopupType PopupType { get { return PopupType.ConnectionTimeOut; } }

        protected override PopupView MediatedBasePopupView { get { return PopupConnectionTimeOutView; } }

        protected override void OnButtonClicked()
        {
            base.OnButtonClicked();

            // Either a queued request or a success since enabling skips the full update and just
            // closes the popup.
            if (!GameServerMediator.HasRequestsInQueue && !_onRequestSucceeded)
            {
                CloseAndDisplayWaitingOverlay();
                RequestFullUpdate();
            }
            else
            {
                MediatedBasePopupView.Close();
            }
        }

        public override void OnEnabled()
        {
            base.OnEnabled();

            _onRequestSucceeded = false;

            ConnectivityService.RequestSucceededSignal.AddListener(OnRequestSucceeded);
        }

        public override void OnDisabled()
        {
            base.OnDisabled();

            ConnectivityService.RequestSucceededSignal.RemoveListener(OnRequestSucceeded);
        }

        private void OnRequestSucceeded()
        {
            _onRequestSucceeded = true;
        }

        private void RequestFullUpdate()
        {
            GameServerMediator.RequestFullUpdate()
                              .Then((response) => { HideOverlay(); })
                              .Catch((ex) => { HideOverlay(); });
        }

        private void CloseAndDisplayWaitingOverlay()
        {
            // The overlay is shown before the popup closes, so the screen stays covered until
            // HideOverlay runs after the update returns.
            OverlayManager.Show(OverlayType.Transparent, out _overlayToken);
            MediatedBasePopupView.Close();
        }

        private void HideOverlay()
        {
            OverlayManager.Hide(_overlayToken);
            _overlayToken = null;
        }
    }
}
