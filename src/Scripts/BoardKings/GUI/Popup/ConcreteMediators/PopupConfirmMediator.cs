/*
 * Mediates the confirm popup, using the base confirm mediator's handling and adding one gem price
 * line.
 */
using BoardKings.Utils;
using BoardKings.GUI.Popup;

namespace BoardKings.GUI.Popup
{
    public class PopupConfirmMediator : BasePopupConfirmMediator
    {
        private const string CONFIRM_POPUP_GEM_PRICE_TEXT_NAME = "GemPriceText";
        private const string LOGGER_PREFIX = "Popup Confirm";

        [Inject]
        public PopupConfirmView PopupConfirmView
        {
            get;
            set;
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return PopupConfirmView; }
        }

        protected override PopupType PopupType
        {
            get { return PopupType.Confirm; }
        }

        protected override string LoggerPrefix
        {
            get { return LOGGER_PREFIX; }
        }

        protected override void ApplyPopupContext(ConfirmPurchasePopupContext confirmContext, PopupConfig popupConfig)
        {
            // The base fills the config from the context first, and the gem price text is then set
            // on that same config with comma grouping from GetCommaCurrency.
            base.ApplyPopupContext(confirmContext, popupConfig);
            popupConfig.SetText(CONFIRM_POPUP_GEM_PRICE_TEXT_NAME, StringFormattingUtils.GetCommaCurrency(confirmContext.ConfirmPopupGemPrice));
        }
    }
}
