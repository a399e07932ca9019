
/*
 * Sets up the Facebook connect popup so that its close button and background close it. It reports
 * the popup as closed both when the view closes and when the embedded dialog is about to connect
 * to Facebook. CloseDialog removes the connect listener first, so later connect signals no longer
 * reach this mediator.
 */
namespace BoardKings.GUI.Popup
{
	public class PopupFacebookConnectMediator : BaseReportingPopupMediator
	{
		private const string CLOSE_BUTTON_NAME = "closeButton";
		private const string BACKGROUND_NAME = "background";

		[Inject]
		public PopupFacebookConnectView MediatedPopupView { get; set; }

		protected override PopupType PopupType { get { return PopupType.FacebookConnect; } }

		protected override PopupView MediatedBasePopupView
		{
			get { return MediatedPopupView; }
		}

		protected override void OnInitialize()
		{
			var config = new PopupConfig();
			// Registered on the view itself, so a close from any source runs CloseDialog and
			// reports.
			MediatedBasePopupView.RegisterOnClose(CloseDialog);
			config.SetClickToClose(CLOSE_BUTTON_NAME);
			config.SetClickToClose(BACKGROUND_NAME);
			config.ApplyToPopup(MediatedPopupView);

			MediatedPopupView.BeforeConnectingToFacebookSignal.AddListener(OnFacebookRewardsConnect);
		}

		private void OnFacebookRewardsConnect()
		{
			CloseDialog();
		}

		private void CloseDialog()
		{
			MediatedPopupView.BeforeConnectingToFacebookSignal.RemoveListener(OnFacebookRewardsConnect);
			ReportClosed(PopupActionType.Closed);
		}
	}
}
