using UnityEngine;
using UnityEngine.UI;
using BoardKings.Player;
using BoardKings.Player.Profile;

namespace BoardKings.GUI.Popup
{
    public class PopupDeleteFriendView : PopupView
    {
        private const string NAMED_MESSAGE_FORMAT = "DELETE {0}?";

        [SerializeField]
        private Text _nameLabel;

        [SerializeField]
        private Image _avatarImage;

        public void Initialize(BasePlayer player, IProfilePictureProvider profilePictureProvider)
        {
            //If we don't have a valid player then this popup cannot be displayed
            if (player == null)
            {
                Close();
                return;
            }

            //Initialize the name of the player
            _nameLabel.text = string.Format(NAMED_MESSAGE_FORMAT, player.Name.ToUpper());

            //Start the profile picture loading routine
            System.Action<Sprite> sourceSpriteCallback = (sprite) => { _avatarImage.sprite = sprite; };
            IProfilePictureLoader pictureLoader = profilePictureProvider.GetProfilePictureLoader(player.CloneAsBasePlayer());
            pictureLoader.UpdateSprite = sourceSpriteCallback;
        }
    }
}
