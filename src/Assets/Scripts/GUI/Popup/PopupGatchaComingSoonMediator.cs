/*
 * Configures the gatcha coming-soon popup: the ok button, the close button and the background all
 * close it, and a text element shows how many bunnies are needed to unlock. The count is read from
 * the vending machine model in OnInitialize, not on each show, whereas
 * PopupInvitedAllFriendsMediator refreshes its text from OnShow.
 */
using BoardKings.Gatcha;

namespace BoardKings.GUI.Popup
{
	public class PopupGatchaComingSoonMediator : BasePopupMediator
	{
		private const string OK_BUTTON_NAME = "okButton";
		private const string CLOSE_BUTTON_NAME = "closeButton";
		private const string BACKGROUND_NAME = "background";
		private const string AMOUNT_OF_BUNNIES_TO_UNLOCK_TEXT = "AmountOfBunniesToUnlock";

		[Inject]
		public PopupGatchaComingSoonView MedaitedPopupGatchaComingSoonView { get; private set; }

		[Inject]
		public IVendingMachineModel VendingMachineModel { get; private set; }

		protected override PopupType PopupType { get { return PopupType.GatchaComingSoon; } }

		protected override PopupView MediatedBasePopupView
		{
			get { return MedaitedPopupGatchaComingSoonView; }
		}

		protected override void OnInitialize()
		{
			PopupConfig config = new PopupConfig();
			config.SetClickToClose(OK_BUTTON_NAME);
			config.SetClickToClose(CLOSE_BUTTON_NAME);
			config.SetClickToClose(BACKGROUND_NAME);
			config.SetText(AMOUNT_OF_BUNNIES_TO_UNLOCK_TEXT, VendingMachineModel.BunniesToUnlockAmount.ToString());
			config.ApplyToPopup(MedaitedPopupGatchaComingSoonView);
		}
	}
}
