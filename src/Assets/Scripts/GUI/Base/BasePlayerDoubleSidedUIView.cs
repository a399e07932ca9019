/*
 * Shows one player's avatar sprite on both of two images. SetupView asks the provider for the
 * player's picture loader and hands it ApplySprite, so the images change whenever that loader
 * invokes the callback. A null player clears both images.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Base
{
    /// <summary>
    ///     Base class that contains Player info.
    ///     There are 2 profile pictures, that can be set up, still providing player info.
    /// </summary>
    public class BasePlayerDoubleSidedUIView : View
    {
        [SerializeField] private Image _secondSidePlayerImage;
        [SerializeField] private Image _frontSidePlayerImage;

        public virtual void SetupView(BasePlayer player, IProfilePictureProvider profilePictureProvider)
        {
            if (player == null)
            {
                Reset();
                return;
            }

            // With no provider, the images keep whatever sprite they already had.
            if (profilePictureProvider != null)
            {
                var loader = profilePictureProvider.GetProfilePictureLoader(player);
                // The images are set only through this callback, whenever the loader invokes it,
                // not directly here.
                loader.UpdateSprite = ApplySprite;
            }
        }

        private void ApplySprite(Sprite playerAvatarSprite)
        {
            // Each image is optional in the inspector, hence the separate null checks.
            if (_secondSidePlayerImage != null)
            {
                _secondSidePlayerImage.sprite = playerAvatarSprite;
            }

            if (_frontSidePlayerImage != null)
            {
                _frontSidePlayerImage.sprite = playerAvatarSprite;
            }
        }

        public virtual void Reset()
        {
            if (_secondSidePlayerImage != null)
            {
                _secondSidePlayerImage.sprite = null;
            }

            if (_frontSidePlayerImage != null)
            {
                _frontSidePlayerImage.sprite = null;
            }
        }
    }
}
