/*
 * Sets up the video-cap popup so that its OK button, its close button and its background each
 * close it. The two overridden properties tell the base popup mediator which popup type this is
 * and which view to work with, and OnInitialize applies the click-to-close config to that view.
 */
namespace BoardKings.GUI.Popup
{
	// Shown when the menu asks for an extra card and no rewarded video can be watched (RewardVideoSequenceTakeCardCommand).
	public class PopupVideoCapReachedMediator : BasePopupMediator
	{
		private const string OK_BUTTON_NAME = "okButton";
		private const string CLOSE_BUTTON_NAME = "closeButton";
		private const string BACKGROUND_NAME = "background";

		[Inject]
		public PopupVideoCapReachedView MediatedPopupVideoCapReachedView { get; private set; }

		protected override PopupType PopupType { get { return PopupType.VideoCapReached; } }

		protected override PopupView MediatedBasePopupView
		{
			get { return MediatedPopupVideoCapReachedView; }
		}

		protected override void OnInitialize()
		{
			PopupConfig config = new PopupConfig();
			config.SetClickToClose(OK_BUTTON_NAME);
			config.SetClickToClose(CLOSE_BUTTON_NAME);
			config.SetClickToClose(BACKGROUND_NAME);
			config.ApplyToPopup(MediatedPopupVideoCapReachedView);
		}
	}
}
