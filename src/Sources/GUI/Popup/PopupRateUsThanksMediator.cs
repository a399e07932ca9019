/*
 * Mediates the thank-you popup shown after a high rating. At initialization it writes the
 * RateUsData star count into the StarAmount text, so the context must already be set by then. OK
 * reports a Store action, closes the view, resolves the promise and then opens the platform store
 * URL. Close, background and back report a Close action and close in the same way.
 */
using BoardKings.Building;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
	public class PopupRateUsThanksMediator : BasePopupMediator
	{
		private const string OK_BUTTON_NAME = "okButton";
		private const string BACKGROUND_NAME = "background";
		private const string CLOSE_BUTTON_NAME = "closeButton";
		private const string STAR_AMOUNT_NAME = "StarAmount";

		[Inject]
		public PopupRateUsThanksView MediatedView { get; private set; }
		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		[Inject]
		public IStoreUrlUtility StoreUrlUtil { get; set; }

		protected override PopupType PopupType { get { return PopupType.RateUsThanks;  } }
		protected override PopupView MediatedBasePopupView { get { return MediatedView; } }

		protected override void OnInitialize()
		{
			var popupConfig = new PopupConfig();

			popupConfig.SetOnClick(OK_BUTTON_NAME, OnThanksClicked);
			popupConfig.SetOnClick(BACKGROUND_NAME, CloseAndReportRateUsThanks);
			popupConfig.SetOnClick(CLOSE_BUTTON_NAME, CloseAndReportRateUsThanks);

			// Unlike the click handlers, this reads the context during initialization, which
			// requires it to be present before the popup is configured.
			var data = (RateUsData)MediatedView.Context;
			popupConfig.SetText(STAR_AMOUNT_NAME, data.SelectedAmountOfStart.ToString());

			popupConfig.ApplyToPopup(MediatedView);
		}

		protected override void OnBackClicked()
		{
			CloseAndReportRateUsThanks();
		}

		private void OnThanksClicked()
		{
			var data = (RateUsData)MediatedView.Context;
			ReportRateUsAnalytic(data.SelectedAmountOfStart, PopupRateUsActionType.Store);

			// The promise is resolved before the store URL is opened.
			CloseRateUsThanks();

			var url = StoreUrlUtil.GetPlatformStoreUrl();
			OpenURLUtil.OpenURL(url);
		}

		private void CloseRateUsThanks()
		{
			MediatedView.Close();

			// Context is read after Close, so this relies on the view keeping it once closed.
			var data = (RateUsData)MediatedView.Context;
			data.CallbackPromise.Resolve();
		}

		private void CloseAndReportRateUsThanks()
		{
			var data = (RateUsData)MediatedView.Context;
			ReportRateUsAnalytic(data.SelectedAmountOfStart, PopupRateUsActionType.Close);

			CloseRateUsThanks();
		}

		/// <summary>
		/// Both paths report the same star count and differ only in the action type.
		/// </summary>
		private void ReportRateUsAnalytic(int selectedAmountOfStars, PopupRateUsActionType popupRateUsActionType)
		{
			var analyticsEvent = new BKAnalyticsEventRateUs(selectedAmountOfStars, popupRateUsActionType);
			BKAnalyticsManager.SendSessionEvent(analyticsEvent);
		}
	}
}
