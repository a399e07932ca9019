/*
 * Shows the requesting player's name in upper case within the invitation message and binds the
 * avatar image to a profile picture loader, closing at once when no player is given.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
	public class PopupFriendshipInvitationView : PopupView
	{
		[SerializeField]
		private Text _nameLabel;
		[SerializeField]
		private Image _avatarImage;
		private const string NAMED_MESSAGE_FORMAT = "{0}\nWANTS TO BE YOUR FRIEND";

		public void Initialize(BasePlayer player, IProfilePictureProvider profilePictureProvider)
		{
			if (player == null)
			{
				Close();
				return;
			}

			_nameLabel.text = string.Format(NAMED_MESSAGE_FORMAT, player.Name.ToUpper());

			System.Action<Sprite> pictureUpdate = sprite =>
			{
				_avatarImage.sprite = sprite;
			};

			// Assigning UpdateSprite hands the avatar update to the loader, which supplies the
			// sprite when it has one.
			IProfilePictureLoader profilePictureLoader =
					profilePictureProvider.GetProfilePictureLoader(player.CloneAsBasePlayer());
			profilePictureLoader.UpdateSprite = pictureUpdate;
		} 
	}
}
