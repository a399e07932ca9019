/*
 * Base view that shows a player's name and avatar, putting in a default sprite until the player's
 * profile picture loader supplies the real one. Only one loader is hooked at a time. Setting up a
 * new player unhooks the previous loader so a late picture cannot overwrite the new player's
 * image, and resetting unhooks it entirely.
 */
using MideRel.Extensions;
using BoardKings.Player;
using BoardKings.Player.Profile;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Base
{
    public abstract class BasePlayerUIView : View
    {
        [SerializeField] protected Image _profileImage;
        [SerializeField] protected Text _profileName;

        private IProfilePictureLoader _profilePictureLoader;
        private RectTransform _cachedRectTransform;

        /// <summary>
        /// Cached on first access to avoid repeated GetComponent calls.
        /// </summary>
        protected RectTransform CachedRectTransform
        {
            get
            {
                if (_cachedRectTransform == null)
                {
                    _cachedRectTransform = GetComponent<RectTransform>();
                }

                return _cachedRectTransform;
            }
        }

        protected void SetupNameAndProfilePicture(string playerName, IProfilePictureLoader loader,
            Sprite defaultAvatarSprite)
        {
            // Either missing piece clears the view rather than showing partial data.
            if (playerName.IsNullOrEmpty() || loader == null)
            {
                ResetNameAndProfilePicture();
                return;
            }

            if (_profileImage != null)
            {
                _profileImage.sprite = defaultAvatarSprite;
                if (_profilePictureLoader != null)
                {
                    // Unhooks the previous player's loader so its pending picture cannot land on
                    // this image.
                    _profilePictureLoader.UpdateSprite = null;
                }
                // The loader is tracked only when there is an image for it to update.
                _profilePictureLoader = loader;
                _profilePictureLoader.UpdateSprite = UpdateSprite;
            }

            if (_profileName != null)
            {
                _profileName.text = playerName;
            }
        }

        protected void SetupNameAndProfilePicture(BasePlayer player, IProfilePictureProvider profilePictureProvider)
        {
            if (player == null)
            {
                ResetNameAndProfilePicture();
                return;
            }

            // profilePictureProvider is used without a null check, so it must be set whenever
            // player is non-null.
            SetupNameAndProfilePicture(player.Name, profilePictureProvider.GetProfilePictureLoader(player),
                profilePictureProvider.DefaultAvatar);
        }

        private void UpdateSprite(Sprite sprite)
        {
            if (_profileImage == null)
            {
                return;
            }

            _profileImage.sprite = sprite;
        }

        protected void ResetNameAndProfilePicture()
        {
            if (_profileImage != null)
            {
                _profileImage.sprite = null;
            }

            if (_profileName != null)
            {
                _profileName.text = string.Empty;
            }

            // Detaching the callback before dropping the reference stops the old loader from
            // writing into this view.
            if (_profilePictureLoader != null)
            {
                _profilePictureLoader.UpdateSprite = null;
                _profilePictureLoader = null;
            }
        }
    }
}
