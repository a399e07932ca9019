/*
 * Mediates the low-rating "sorry" popup that follows the star rating, sharing its RateUsData
 * context. That context holds the chosen star count and a CallbackPromise. Support, close,
 * background and back each send a rate-us analytics event with the star count and an action type,
 * then close the view and resolve the promise. Support also opens the support URL built from the
 * configuration, player, resources and session models.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.Session;
using BoardKings.Player;
using BoardKings.Utils;
using MideRel.Configuration.Interfaces;
using strange.extensions.promise.api;

namespace BoardKings.GUI.Popup
{
	public class PopupRateUsSorryMediator : BasePopupMediator
	{
		private const string SUPPORT_BUTTON_NAME = "supportButton";
		private const string CLOSE_BUTTON_NAME = "closeButton";
		private const string BACKGROUND_NAME = "background";

		[Inject]
		public PopupRateUsSorryView MediatedView { get; private set; }
		[Inject]
		public IStoreUrlUtility StoreUrlUtil { get; set; }
		[Inject]
		public IPlayerModel PlayerModel { get; private set; }
		[Inject]
		public IResourcesModel ResourcesModel {get; private set;}
		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		[Inject]
		public IConfigurationManager ConfigurationManager { get; private set; }
		[Inject]
		public ISessionModel SessionModel { get; private set; }

		protected override PopupType PopupType { get { return PopupType.RateUsSorry; } }
		protected override PopupView MediatedBasePopupView { get { return MediatedView; } }

		protected override void OnInitialize()
		{
			var popupConfig = new PopupConfig();

			popupConfig.SetOnClick(BACKGROUND_NAME, CloseAndReportRateUsSorry);
			popupConfig.SetOnClick(CLOSE_BUTTON_NAME, CloseAndReportRateUsSorry);
			popupConfig.SetOnClick(SUPPORT_BUTTON_NAME, OnSupportClicked);

			popupConfig.ApplyToPopup(MediatedView);
		}

		private void OnSupportClicked()
		{
			// The context is cast directly, so it must be a RateUsData or the cast throws
			// InvalidCastException.
			var data = (RateUsData)MediatedView.Context;
			ReportRateUsAnalytic(data.SelectedAmountOfStart, PopupRateUsActionType.Support);

			// The popup is closed and its promise resolved before the support URL is opened.
			CloseRateUsSorry();
			OpenURLUtil.OpenSupportURL(ConfigurationManager, PlayerModel, ResourcesModel, SessionModel);
		}

		private void CloseAndReportRateUsSorry()
		{
			var data = (RateUsData)MediatedView.Context;
			ReportRateUsAnalytic(data.SelectedAmountOfStart, PopupRateUsActionType.Close);

			CloseRateUsSorry();
		}

		private void CloseRateUsSorry()
		{
			MediatedView.Close();

			// Context is read again after Close, so this step relies on the view still holding it
			// once closed.
			var data = (RateUsData)MediatedView.Context;
			data.CallbackPromise.Resolve();
		}

		protected override void OnBackClicked()
		{
			CloseAndReportRateUsSorry();
		}

		/// <summary>
		/// The star count passed here is the one the stars popup stored in
		/// RateUsData.SelectedAmountOfStart before showing this popup.
		/// </summary>
		private void ReportRateUsAnalytic(int selectedAmountOfStars, PopupRateUsActionType popupRateUsActionType)
		{
			var analyticsEvent = new BKAnalyticsEventRateUs(selectedAmountOfStars, popupRateUsActionType);
			BKAnalyticsManager.SendSessionEvent(analyticsEvent);
		}
	}
}
