/*
 * Configures the popup shown once all friends have been invited: the collect button and the
 * background close it. The bonus rolls label is rewritten each time the view is shown, using
 * InviteAllBonus.Energy from the model. The click handlers are set once in OnInitialize, while the
 * text is refreshed on every show so it reflects the model at display time.
 */
using BoardKings.GUI.Invite;
using BoardKings.Helpers;

namespace BoardKings.GUI.Popup
{
	public class PopupInvitedAllFriendsMediator : BasePopupMediator
	{
		private const string BONUS_ROLLS_FORMAT = "+{0}";
		private const string COLLECT_BUTTON_NAME = "collectButton";
		private const string BACKGROUND_NAME = "background";
		private const string BONUS_ROLLS_NAME = "rollAmount";

		[Inject]
		public PopupInvitedAllFriendsView MediatedPopupInvitedAllFriendsView { get; private set; }

		[Inject]
		public IInvitableFriendsModel InvitableFriendsModel { get; private set; }

		protected override PopupType PopupType { get { return PopupType.InvitedAllFriends; } }

		protected override PopupView MediatedBasePopupView
		{
			get { return MediatedPopupInvitedAllFriendsView; }
		}

		protected override void OnInitialize()
		{
			MediatedPopupInvitedAllFriendsView.OnShow.AddListener(OnShowPopup);
			var config = new PopupConfig();
			config.SetClickToClose(COLLECT_BUTTON_NAME);
			config.SetClickToClose(BACKGROUND_NAME);
			config.ApplyToPopup(MediatedPopupInvitedAllFriendsView);
		}

		private void OnShowPopup(PopupView popupView)
		{
			var config = new PopupConfig();
			// With InviteAllBonus.Energy of 20, "+{0}" gives "+20".
			string bonusRollsText = string.Format(BONUS_ROLLS_FORMAT, InvitableFriendsModel.InviteAllBonus.Energy);
			config.SetText(BONUS_ROLLS_NAME, bonusRollsText);
			config.ApplyToPopup(MediatedPopupInvitedAllFriendsView);
		}
    }
}
