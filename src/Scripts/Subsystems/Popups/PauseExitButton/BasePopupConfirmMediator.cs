using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Logs;
using MideRel.Extensions;
using MideRel.Logs;

namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// this popup is of type confirm where it will handle the using having to confirm an action
    /// there is a built in call for both confirmed and canceled action for each analytics and promising
    /// </summary>
    public abstract class BasePopupConfirmMediator : BasePopupMediator
    {
        private const string CONFIRM_BUTTON_NAME = "ConfirmButtonGem";
        private const string CANCEL_BUTTON_NAME = "CancelButton";

        private const string CONFIRM_POPUP_MAIN_TEXT_NAME = "ConfirmPopupMainText";
        private const string CONFIRM_POPUP_MAIN_DEFAULT_VALUE = "Are you sure ?";

        private IJellyLogger _logger;

        protected abstract string LoggerPrefix
        {
            get;
        }

        protected ConfirmPurchasePopupContext ConfirmPurchasePopupContext
        {
            get;
            private set;
        }

        [Inject]
        public IBKLoggingService BKLoggingService
        {
            get;
            set;
        }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager
        {
            get;
            private set;
        }

        protected override void OnInitialize()
        {
            _logger = BKLoggingService.GetLogger(LoggerPrefix);

            var popupConfig = new PopupConfig();

            popupConfig.SetOnClick(CONFIRM_BUTTON_NAME, OnConfirm);
            popupConfig.SetOnClick(CANCEL_BUTTON_NAME, OnCancel);

            popupConfig.ApplyToPopup(MediatedBasePopupView);
        }

        protected override void OnBackClicked()
        {
            OnCancel();
        }

        protected virtual void OnConfirm()
        {
            SendConfirmPopupAnalytics(true);
            ConfirmPurchasePopupContext.ConfirmPromise.Dispatch(true);
            MediatedBasePopupView.Close();
        }

		protected virtual void OnCancel()
        {
            SendConfirmPopupAnalytics(false);
            ConfirmPurchasePopupContext.ConfirmPromise.Dispatch(false);
            MediatedBasePopupView.Close();
        }

        // this is the event that will be called on each popup show close, basically clean up after we strored
        // the given context
        private void OnShowClose()
        {
            ConfirmPurchasePopupContext = null;
        }

        // on popup shown event registration 
        protected override void OnPopupShown(PopupView source)
        {
            ConfirmPurchasePopupContext = source.Context as ConfirmPurchasePopupContext;

            if (ConfirmPurchasePopupContext == null)
            {
                _logger.Log(LoggerPrefix + " error: no ConfirmPopupContext given", LogLevelType.Error);
                return;
            }

            var popupConfig = new PopupConfig();
            ApplyPopupContext(ConfirmPurchasePopupContext, popupConfig);

            MediatedBasePopupView.RegisterOnClose(OnShowClose);
            popupConfig.ApplyToPopup(source);
        }

        //send any analytics very subclassed need, default is the confirm event
        protected virtual void SendConfirmPopupAnalytics(bool isConfirmed)
        {
            if (ConfirmPurchasePopupContext != null && !ConfirmPurchasePopupContext.ConfirmPopupAnalyticsName.IsNullOrEmpty())
            {
                BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventConfirm(ConfirmPurchasePopupContext.ConfirmPopupAnalyticsName, isConfirmed));
            }
        }

        // every subclassed popup should ovveride this function and apply its on popup context 
        protected virtual void ApplyPopupContext(ConfirmPurchasePopupContext confirmContext, PopupConfig popupConfig)
        {
            if (confirmContext.ConfirmPopupMainText.IsNullOrEmpty())
            {
                popupConfig.SetText(CONFIRM_POPUP_MAIN_TEXT_NAME, CONFIRM_POPUP_MAIN_DEFAULT_VALUE);
            }
            else
            {
                popupConfig.SetText(CONFIRM_POPUP_MAIN_TEXT_NAME, confirmContext.ConfirmPopupMainText);
            }
        }
    }
}
