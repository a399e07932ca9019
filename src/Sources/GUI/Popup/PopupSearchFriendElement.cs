/*
 * Displays a single friend-search result. Initialize clears the name and avatar, then turns on the
 * status elements matching the FriendRequestStateType. The add button shows for Invitable, and
 * separate labels show for FriendAlready, Pending and IsYou. The OK holder shows for both Pending
 * and FriendAlready. Only when a player is given does it fill the name, request the avatar and
 * select the add button.
 */
using BoardKings.Player;
using BoardKings.FriendConnector.Communication.Data;
using BoardKings.Player.Profile;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
	public class PopupSearchFriendElement : MonoBehaviour
	{
		[SerializeField] Text _nameLabel = null;
		[SerializeField] Image _avatar = null;
		[SerializeField] Button _addButton = null;
		[SerializeField] GameObject _alreadyFriendLabel = null;
		[SerializeField] GameObject _friendshipPendingLabel = null;
		[SerializeField] GameObject _okHolder = null;
		[SerializeField] GameObject _isYouLabel = null;

		public void Initialize(BasePlayer player, FriendRequestStateType resultType, IProfilePictureProvider profilePictureProvider)
		{
			// Cleared first so a reused element keeps no previous name or picture when player is
			// null.
			_nameLabel.text= string.Empty;
			_avatar.sprite = null;

			_addButton.gameObject.SetActive(resultType == FriendRequestStateType.Invitable);
			_alreadyFriendLabel.SetActive(resultType == FriendRequestStateType.FriendAlready);
			_friendshipPendingLabel.SetActive(resultType == FriendRequestStateType.Pending);
			// The OK holder is shared by the two states that need no action: already friends and
			// request pending.
			_okHolder.SetActive(resultType == FriendRequestStateType.Pending || resultType == FriendRequestStateType.FriendAlready);
			_isYouLabel.SetActive(resultType == FriendRequestStateType.IsYou);

			if (player != null)
			{
				_nameLabel.text = player.Name;
				SetProfileAvatarPic(player, profilePictureProvider);
				FocusOn();
			}
		}

		private void FocusOn()
		{
			_addButton.Select();
		}

		private void SetProfileAvatarPic(BasePlayer player, IProfilePictureProvider profilePictureProvider)
		{
			// The avatar is assigned through the loader's UpdateSprite callback rather than
			// returned by this method.
			System.Action<Sprite> onComplete = (Sprite sprite) => { _avatar.sprite = sprite; };
			var loader = profilePictureProvider.GetProfilePictureLoader(player.CloneAsBasePlayer());
			loader.UpdateSprite = onComplete;
		}
	}
}
