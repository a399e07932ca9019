/*
 * Mediates the friend-request popup. On show it takes the requesting player from the popup
 * context, keeps the player's public id and hands the player to the view with the picture
 * provider. The yes and no buttons, wired by name in OnInitialize, approve or ignore the request
 * for that stored id and then close the popup.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
	public class PopupFriendshipInvitationMediator : BasePopupMediator
	{
		private const string YES_BUTTON = "yesButton";
		private const string NO_BUTTON = "noButton";
		[Inject]
		public PopupFriendshipInvitationView MedaitedPopupFriendshipInvitationView { get; private set; }
		[Inject]
		public IProfilePictureProvider ProfielPictureProvider { get; private set; }
		[Inject]
		public BK.FriendConnector.IFriendsManagementService FriendsManagementService { get; private set; }
		
		private string _playerId;

		protected override PopupView MediatedBasePopupView => MedaitedPopupFriendshipInvitationView;
		

		protected override PopupType PopupType => PopupType.FriendshipInvitation;
		protected override void OnInitialize()
		{
			var config = new PopupConfig();
			config.SetOnClick(YES_BUTTON, PressedYes);
			config.SetOnClick(NO_BUTTON, PressedNo);
			
			config.ApplyToPopup(MedaitedPopupFriendshipInvitationView);
		}
		
		protected override void OnPopupShown(PopupView source)
		{
			base.OnPopupShown(source);
			BasePlayer player = source.Context as BasePlayer;
			// A context that is not a BasePlayer leaves _playerId null, and the view then closes
			// itself.
			_playerId = player?.PublicPlayerId;
			MedaitedPopupFriendshipInvitationView.Initialize(player, ProfielPictureProvider);
		}
		
		private void PressedNo()
		{
			FriendsManagementService.IgnoreRequest(_playerId);
			MediatedBasePopupView.Close();
		}
		
		private void PressedYes()
		{
			FriendsManagementService.ApproveRequest(_playerId);
			MediatedBasePopupView.Close();
		}
	}
}
