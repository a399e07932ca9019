/*
 * Binds the out-of-gems popup's buttons when it initializes. The close button and the background
 * close the popup, and the store button opens the shop on premium items. Each of these exits,
 * including back, first reports the popup's close action through the reporting base mediator.
 */
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.Popup
{
    public class PopupOutOfGemsMediator : BaseReportingPopupMediator
    {
        // Element names
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string STORE_BUTTON_NAME = "goToStoreButton";
        private const string BACKGROUND_NAME = "background";

        [Inject]
        public PopupOutOfGemsView MediatedPopupView { get; set; }

        [Inject]
        public Shop.Communication.Signals.OpenShopSignal OpenShopSignal { get; set; }

        protected override PopupType PopupType
        {
            get { return PopupType.OutOfGems; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return MediatedPopupView; }
        }

        protected override void OnInitialize()
        {
            PopupConfig config = new PopupConfig();
            config.SetOnClick(CLOSE_BUTTON_NAME, OnCloseClicked);
            config.SetOnClick(STORE_BUTTON_NAME, OnStoreClicked);
            // The background tap uses the close handler, so tapping outside dismisses the popup
            // and reports Closed.
            config.SetOnClick(BACKGROUND_NAME, OnCloseClicked);

            config.ApplyToPopup(MediatedPopupView);
        }

        protected override void OnBackClicked()
        {
            ReportClosed(PopupActionType.Closed);

            base.OnBackClicked();
        }

        private void OnCloseClicked()
        {
            ReportClosed(PopupActionType.Closed);

            MediatedBasePopupView.Close();
        }

        private void OnStoreClicked()
        {
            // This is reported as OpenShop rather than Closed, so the recorded action separates
            // shop visits from plain dismissals.
            ReportClosed(PopupActionType.OpenShop);

            // The shop request goes out before this popup closes, tagged with the OutOfRolls
            // source and the premium item type.
            OpenShopSignal.Dispatch(Shop.Communication.Signals.OpenShopSourceType.OutOfRolls, BoardKings.Economy.PurchaseItemType.Premium);
            MediatedBasePopupView.Close();
        }
    }
}
