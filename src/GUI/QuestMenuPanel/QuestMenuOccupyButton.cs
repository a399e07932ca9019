/*
 * Shows which player occupies a building and how it can be freed. Initialize first runs the key
 * price setup of QuestMenuButton. It then fills in the occupier's name and hooks the avatar to the
 * picture loader. Finally it shows either the gem release button with its cost or the
 * release-by-landing button.
 */
using System;
using BoardKings.MissionPanel;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Scriptables;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuOccupyButton : QuestMenuAnimatedButton
    {
        [SerializeField] Image _avatar;
        [SerializeField] Text _name;

        [Header("Release By Landing")]
        [SerializeField] GameObject _releaseByLandingButton;
        
        [Header("Release With Gems")]
        [SerializeField] GameObject _releaseWithGemsButton;
        [SerializeField] Text _gemsAmountText;
        
        public override void Initialize(MissionData payload)
        {
            base.Initialize(payload);
            
            // With no occupier the method stops here, leaving the name, the avatar and both
            // release buttons as they were.
            if (payload.BuildingData.OccupiedBy == null)
            {
                return;
            }

            SetProfileAvatarPic(payload.BuildingData.OccupiedBy, payload.ProfilePictureLoader);

            _name.text = payload.BuildingData.OccupiedBy.Name.ToUpper();

            if (payload.UpgradeData != null)
            {
                if (payload.UpgradeData.ReleaseOccupiedWithGems.HasValue)
                {
                    // Gem release is chosen only when the upgrade data exists and its release
                    // price has a non-zero premium amount. Every other case falls through to
                    // release by landing.
                    if (payload.UpgradeData.ReleaseOccupiedWithGems.Value.PremiumCurrency != 0)
                    {
                        _releaseByLandingButton.SetActive(false);
                        _releaseWithGemsButton.SetActive(true);

                        int gemAmount = payload.UpgradeData.ReleaseOccupiedWithGems.Value.PremiumCurrency;
                        _gemsAmountText.text  = StringFormattingUtils.GetShortSuffixedNumberDisplay(gemAmount);
                        // Reuses _defaultPriceColor from QuestMenuButton; owning exactly the gem
                        // amount counts as enough.
                        _gemsAmountText.color = payload.PlayerResources.PremiumCurrency < gemAmount ? BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss) : _defaultPriceColor;
                        
                        return;
                    }
                }
            }
            _releaseByLandingButton.SetActive(true);
            _releaseWithGemsButton.SetActive(false);
        }

        /// <summary>
        /// The avatar is not set here. The callback stored on the loader assigns the sprite
        /// whenever the loader calls it, and it replaces any callback set on that loader before.
        /// </summary>
        void SetProfileAvatarPic(BasePlayer player, IProfilePictureLoader profilePictureLoader)
        {
            Action<Sprite> circleSpriteLoadedAction = (Sprite sprite) =>
                                           {
                                                _avatar.sprite = sprite;
                                           };
            
            profilePictureLoader.UpdateSprite = circleSpriteLoadedAction;
        }
    }
}
