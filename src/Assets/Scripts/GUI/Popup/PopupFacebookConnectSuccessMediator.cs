/*
 * Fills the reward popup shown after a Facebook connect from a BKResource held in the view's
 * Context. The resource's Keys amount is shortened and shown as cash, and PremiumCurrency and
 * Energy are shown as gems and rolls; all three pass through GetAdditionCurrencyText. The play
 * button and the background both close the popup. With no resource it logs an error and returns
 * before applying any config, so the texts and close handlers are left unset.
 */
using BoardKings.Economy;
using BoardKings.Logs;
using MideRel.Logs;

namespace BoardKings.GUI.Popup
{
	public class PopupFacebookConnectSuccessMediator : BasePopupMediator
	{
		private const string CASH_AMOUNT_NAME = "cashAmount";
		private const string GEMS_AMOUNT_NAME = "gemsAmount";
		private const string ROLLS_AMOUNT_NAME = "rollsAmount";

		private const string PLAY_BUTTON_NAME = "playButton";
		private const string BACKGROUND_NAME = "background";

		[Inject]
		public PopupFacebookConnectSuccessView MediatedPopupView { get; set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		protected override PopupType PopupType { get { return PopupType.FacebookConnectSuccess; } }

		protected override PopupView MediatedBasePopupView
		{
			get { return MediatedPopupView; }
		}

		protected override void OnInitialize()
		{
			var config = new PopupConfig();
			// Unboxing object to BKResource? gives null for a null Context and the value for a
			// boxed BKResource; any other type throws InvalidCastException.
			BKResource? resource = (BKResource?)MediatedPopupView.Context;

			if (!resource.HasValue)
			{
				BKLoggingService.Log("Provided empty resources for a facebook connect popup", LogLevelType.Error);
				return;
			}
			// Only cash is shortened before the addition formatting; gems and rolls go straight to
			// GetAdditionCurrencyText.
			string formattedCashAmount = BoardKings.Utils.StringFormattingUtils.GetShortFormatCash(resource.Value.Keys);
			string formattedCashAmountWithAddition = BoardKings.Utils.StringFormattingUtils.GetAdditionCurrencyText(formattedCashAmount);
			config.SetText(CASH_AMOUNT_NAME, formattedCashAmountWithAddition);
			config.SetText(GEMS_AMOUNT_NAME, BoardKings.Utils.StringFormattingUtils.GetAdditionCurrencyText(resource.Value.PremiumCurrency));
			config.SetText(ROLLS_AMOUNT_NAME, BoardKings.Utils.StringFormattingUtils.GetAdditionCurrencyText(resource.Value.Energy));
			config.SetClickToClose(PLAY_BUTTON_NAME);
			config.SetClickToClose(BACKGROUND_NAME);
			config.ApplyToPopup(MediatedPopupView);
		}
	}
}
