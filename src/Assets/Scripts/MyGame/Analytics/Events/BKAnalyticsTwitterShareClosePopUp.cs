/*
 * Session event for closing the Twitter share popup. The constructor maps the popup mode and the
 * close type to fixed trigger and action labels and records the reward amount. The item type is
 * always "Gems".
 */
using BoardKings.Analytics.Events;
using BoardKings.Twitter;
using BoardKings.Twitter.Popup;

namespace  BoardKings.Analytics.Events.TwitterShare
{
	public class BKAnalyticsEventTwitterSharePopupClosed : BaseBKAnalyticsSessionEvent
	{
		private const string TRIGGER_NAME_OUT_OF_ROLLS = "OutOfRolls";
		private const string TRIGGER_NAME_LOGIN = "Intro";
		private const string ACTION_NAME_TWEET = "Approve";
		private const string ACTION_NAME_CLOSE = "Close";
		private const string DEFAULT_ITEM_TYPE = "Gems";

		public BKAnalyticsEventTwitterSharePopupClosed (TwitterPopupModeType popupMode, TwitterPopupCloseType closeType, int rewardAmount) : base ("Twitter_Popup_Close"){
			ItemAmount = rewardAmount;
			// Enum values not listed here leave the label null, and a null label is omitted from
			// the JSON.
			switch (popupMode) {
			case TwitterPopupModeType.OnLogin:
				TriggeredBy = TRIGGER_NAME_LOGIN;
				break;
			case TwitterPopupModeType.OnOutOfRolls:
				TriggeredBy = TRIGGER_NAME_OUT_OF_ROLLS;
				break;
			}

			switch (closeType) {
			case TwitterPopupCloseType.Tweet:
				PopupActionTaken = ACTION_NAME_TWEET;
				break;
			case TwitterPopupCloseType.Dismiss:
				PopupActionTaken = ACTION_NAME_CLOSE;
				break;
			}
		}

		public string TriggeredBy {
			get;
			private set;
		}

		public string PopupActionTaken {
			get;
			private set;
		}

		/// <summary>
		/// Get-only, yet the JSON serializer still writes it because it is public.
		/// </summary>
		public string ItemType {
			get {
				return DEFAULT_ITEM_TYPE;
			}
		}

		public int ItemAmount {
			get;
			private set;
		}
	}
}
