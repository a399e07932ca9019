/*
 * Mediates the star-rating popup. Five star elements and their disabled counterparts set a
 * zero-based index in _selectedAmountOfStars. OnStarClicked shows filled stars up to that index
 * and swaps the disabled button for OK once a star is chosen. OK stores the one-based count in the
 * shared RateUsData. Using thresholds from the server response, it then opens the store directly
 * or dispatches the thanks or sorry popup with the same data. Closing instead reports a close with
 * no star count and resolves the promise.
 */
using BoardKings.Building;
using BoardKings.Analytics;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Utils;
using UnityEngine;

using BoardKings.Analytics.Events;

namespace BoardKings.GUI.Popup
{
	public class PopupRateUsStarsMediator : BasePopupMediator
	{
		/// <summary>
		/// Elements are named Star0 to Star4 and disabledStar0 to disabledStar4, matching the
		/// zero-based loops below.
		/// </summary>
		private const int NUMBER_OF_STARTS = 5;
		private const int NO_STAR_SELECTED = -1;
		private const int ON_START_NUMBER_OF_STARTS = -1;

		private const string OK_BUTTON_NAME = "okButton";
		private const string DISABLED_BUTTON_NAME = "disabledButton";
		private const string BACKGROUND_NAME = "background";
		private const string CLOSE_BUTTON_NAME = "closeButton";
		private const string STAR_NAME_FORMAT = "Star{0}";
		private const string DISABLED_STAR_NAME_FORMAT = "disabledStar{0}";

		/// <summary>
		/// Zero-based index of the highest chosen star, or -1 for none; OnOkClicked adds one to
		/// turn it into a star count.
		/// </summary>
		private int _selectedAmountOfStars = NO_STAR_SELECTED;

		[Inject]
		public IStoreUrlUtility StoreUrlUtil { get; set; }
		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		[Inject]
		public PopupRateUsStarsView MediatedView { get; private set; }
		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		protected override PopupType PopupType { get { return PopupType.RateUsStars; } }
		protected override PopupView MediatedBasePopupView { get { return MediatedView; } }

		protected override void OnInitialize()
		{
			var popupConfig = new PopupConfig();

			popupConfig.SetOnClick(OK_BUTTON_NAME, OnOkClicked);
			popupConfig.SetOnClick(CLOSE_BUTTON_NAME, CloseRateUpStars);
			popupConfig.SetOnClick(BACKGROUND_NAME, CloseRateUpStars);

			for (int index = 0; index < NUMBER_OF_STARTS; index++)
			{
				// Copied per iteration because a for-loop variable is shared, so without the copy
				// every lambda would see the final value 5.
				var localIndex = index;
				popupConfig.SetOnClick(string.Format(STAR_NAME_FORMAT, index), () => OnStarClicked(localIndex));
				popupConfig.SetOnClick(string.Format(DISABLED_STAR_NAME_FORMAT, index), () => OnStarClicked(localIndex));
			}

			popupConfig.SetVisible(OK_BUTTON_NAME, false);

			popupConfig.ApplyToPopup(MediatedView);

			// Starts with no selection: every Star element is hidden and the disabled button shows
			// in place of OK.
			OnStarClicked(NO_STAR_SELECTED);
		}

		private void CloseRateUpStars()
		{
			// Null is reported because no rating was submitted on this path.
			ReportRateUsAnalytic(null);

			MediatedView.Close();

			var data = (RateUsData)MediatedView.Context;
			data.CallbackPromise.Resolve();
		}

		protected override void OnBackClicked()
		{
			CloseRateUpStars();
		}

		private void OnStarClicked(int index)
		{
			var popupConfig = new PopupConfig();

			_selectedAmountOfStars = index;
			var isNoStarSelected = _selectedAmountOfStars == NO_STAR_SELECTED;

			popupConfig.SetVisible(DISABLED_BUTTON_NAME, isNoStarSelected);
			popupConfig.SetVisible(OK_BUTTON_NAME, !isNoStarSelected);

			for (int i = 0; i < NUMBER_OF_STARTS; i++)
			{
				// Example: index 2 shows Star0, Star1 and Star2 and hides Star3 and Star4; index
				// -1 hides all five.
				popupConfig.SetVisible(string.Format(STAR_NAME_FORMAT, i), i <= index);
			}

			popupConfig.ApplyToPopup(MediatedView);
		}

		private void OnOkClicked()
		{
			var data = (RateUsData)MediatedView.Context;

			// Example: index 2 becomes a count of 3, which the follow-up popups display and
			// report.
			var amount = _selectedAmountOfStars + 1;
			data.SelectedAmountOfStart = amount;

			// Example: with a threshold of 4, a count of 4 or 5 takes the store or thanks path,
			// while 1 to 3 shows the sorry popup.
			if (amount >= data.ServerResponseBuildingUpgrade.RateUsNumberOfStarsForThankYou)
			{
				if (data.ServerResponseBuildingUpgrade.RateUsSkipThankYou)
				{
                    // With the thank-you skipped, no later popup will report or resolve, so both
                    // happen here before the store opens.
                    ReportRateUsAnalytic(amount, PopupRateUsActionType.Store);
					data.CallbackPromise.Resolve();

					var url = StoreUrlUtil.GetPlatformStoreUrl();

					OpenURLUtil.OpenURL(url);
				}
				else
				{
					ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.RateUsThanks, data, PopupPriorityType.Critical));
				}
			}
			else
			{
				ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.RateUsSorry, data, PopupPriorityType.Critical));
			}

			// The stars popup closes on every OK path, after any follow-up popup has been
			// dispatched.
			MediatedView.Close();
		}

		/// <summary>
		/// The count is nullable so a close can report no stars; the action type defaults to Close.
		/// </summary>
		private void ReportRateUsAnalytic(int? selectedAmountOfStars, PopupRateUsActionType popupRateUsActionType = PopupRateUsActionType.Close)
		{
			var analyticsEvent = new BKAnalyticsEventRateUs(selectedAmountOfStars, popupRateUsActionType);
			BKAnalyticsManager.SendSessionEvent(analyticsEvent);
		}
	}
}
