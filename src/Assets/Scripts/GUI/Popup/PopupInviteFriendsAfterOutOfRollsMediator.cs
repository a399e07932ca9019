/*
 * Configures the invite-friends popup shown after the player runs out of rolls. The close button,
 * the background and the invite button all close it, and the invite button also dispatches
 * ForceShowInvitePanelSignal with OutOfRolls as the source. The roll label shows the energy part
 * of the Facebook invite bonuses from login settings with a "+" in front, so an energy of 5 is
 * shown as "+5".
 */
using BoardKings.Analytics;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Signals;
using BoardKings.GUI.Invite.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Helpers;
using BoardKings.LoginSettings;
using BoardKings.Utils;

namespace BoardKings.GUI.Popup
{
	public class PopupInviteFriendsAfterOutOfRollsMediator : BasePopupMediator
	{
		private const string INVITE_BUTTON_NAME = "inviteButton";
		private const string CLOSE_BUTTON_NAME = "closeButton";
		private const string ROLL_AMOUNT_LABEL_NAME = "rollAmount";
		private const string BACKGROUND_NAME = "background";

		[Inject]
		public PopupInviteFriendsAfterOutOfRollsView PopupInviteFriendsAfterOutOfRollsView { get; private set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; set; }

		[Inject]
		public IBKFacebookService BKFacebookService { get; set; }

		[Inject]
		public ConnectToFacebookSignal ConnectToFacebookSignal { get; set; }

		[Inject]
		public ForceShowInvitePanelSignal ForceShowInvitePanelSignal { get; private set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; set; }

		protected override PopupType PopupType { get { return PopupType.InviteFriendsAfterOutOfRolls; } }

		protected override PopupView MediatedBasePopupView
		{
			get { return PopupInviteFriendsAfterOutOfRollsView; }
		}

		protected override void OnInitialize()
		{
			var config = new PopupConfig();
			config.SetClickToClose(CLOSE_BUTTON_NAME);
			config.SetClickToClose(BACKGROUND_NAME);
			// The invite button gets both a close action and OnInviteClicked, so one press closes
			// the popup and opens the invite panel.
			config.SetClickToClose(INVITE_BUTTON_NAME);
			config.SetOnClick(INVITE_BUTTON_NAME, OnInviteClicked);
			// The int is concatenated straight onto "+", with no other formatting.
			config.SetText(ROLL_AMOUNT_LABEL_NAME, "+" + LoginSettingsModel.GetFacebookInviteBonuses().Energy);
			config.ApplyToPopup(PopupInviteFriendsAfterOutOfRollsView);
		}

		private void OnInviteClicked()
		{
			ForceShowInvitePanelSignal.Dispatch(FacebookInviteSourceType.OutOfRolls);
		}
	}

}
