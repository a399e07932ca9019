/*
 * Sets up a shop bundle's power-up panel from the bundle and a hyper-power banner. It first hides
 * every badge. It then shows at most one of hyper, gift, rock-and-roll or turbo, in that priority,
 * followed by a party badge and a sticker badge with rarity stars. It counts the groups that are
 * enabled to decide whether the parent is hidden and whether a single badge gets the solo layout.
 */
using System.Linq;
using BoardKings.GUI.StickerBook;
using BoardKings.LoginSettings;
using BoardKings.Shop;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.GUI.Shop
{
    public class PowerUpBonusesPanelView : MonoBehaviour
    {
        [Header("Power Ups prefabs")]
        [SerializeField]
        private PerksBadgeContainerView _stickerPerk;
        [SerializeField]
        private PerksBadgeContainerView _partyPerk;
        [SerializeField]
        private PerksBadgeContainerView _singleParty;
        [SerializeField]
        private PerksBadgeContainerView _giftPerk;
        [SerializeField]
        private PerksBadgeContainerView _hyperPowerPerk;
        [SerializeField]
        private PerksBadgeContainerView _rockNRollPerk;
        [SerializeField]
        private PerksBadgeContainerView _turboPerk;
        [Header("Stars")]
        [SerializeField]
        private GameObject _1to4StartsObject;
        [SerializeField]
        private GameObject _5StartsObject;
        [SerializeField]
        private GameObject[] _stickerStars;

        /// <summary>
        /// Rebuilt on each Initialize call; it holds the badges that were set up and need a layout,
        /// and never _singleParty.
        /// </summary>
        private System.Collections.Generic.List<PerksBadgeContainerView> activePerks = new System.Collections.Generic.List<PerksBadgeContainerView>();

        public void Initialize(ItemsBundle bundle, HyperPowerBanner hyperPower, Color? packColor = null, Sprite stickerImage = null)
        {
            bool hyperMode = !bundle.HyperPowerDisabled && hyperPower != null && hyperPower.ShowHyper;
            bool rockMode = !bundle.HyperPowerDisabled && hyperPower != null && hyperPower.ShowRockAndRoll;
            bool turboMode = !bundle.HyperPowerDisabled && hyperPower != null && hyperPower.ShowTurbo;

            // && binds tighter than ||, so this reads (enabled banner and UseMultiplier and (rock
            // or turbo)) or (rock and turbo). Rock plus turbo with UseMultiplier false still gives
            // gift mode.
            bool giftMode = !bundle.HyperPowerDisabled && hyperPower != null && hyperPower.UseMultiplier && (rockMode || turboMode) || (rockMode && turboMode);
            bool partyMode = bundle.PartyModeEnabled;

            Reset();

            // Counts groups, not badges: the four power-up modes together count as one, party as
            // one and stickers as one, giving 0 to 3. Hyper plus party gives 2.
            int groupPerksEnabled = ((hyperMode || giftMode || rockMode || turboMode) ? 1 : 0) + (partyMode ? 1 : 0) + (stickerImage != null ? 1 : 0);

            this.activePerks.Clear();
            // Only the first true mode is shown. Rock-and-roll shows the capacity multiplier and
            // turbo shows its factor truncated to an int, so a TurboFactor of 2.7 shows "2".
            if (hyperMode)
            {
                _hyperPowerPerk.gameObject.SafeSetActive(true);
                _hyperPowerPerk.EnablePerk();
                this.activePerks.Add(_hyperPowerPerk);
            }
            else if(giftMode)
            {
                _giftPerk.gameObject.SafeSetActive(true);
                _giftPerk.EnablePerk();
                this.activePerks.Add(_giftPerk);
            }
            else if(rockMode)
            {
                _rockNRollPerk.gameObject.SafeSetActive(true);
                _rockNRollPerk.InitializePerk(hyperPower.CapacityMultiplier.ToString());
                this.activePerks.Add(_rockNRollPerk);
            }
            else if(turboMode)
            {
                _turboPerk.gameObject.SafeSetActive(true);
                _turboPerk.InitializePerk(((int)hyperPower.TurboFactor).ToString());
                this.activePerks.Add(_turboPerk);
            }
            if(partyMode)
            {
                // When party is the only group it uses _singleParty, which is neither set up nor
                // added to activePerks.
                if (groupPerksEnabled > 1)
                {
                    _partyPerk.gameObject.SafeSetActive(true);
                    _partyPerk.EnablePerk();
                    this.activePerks.Add(_partyPerk);
                }
                else
                {
                    _singleParty.gameObject.SafeSetActive(true);
                }
            }
            if (stickerImage != null)
            {
                _stickerPerk.gameObject.SafeSetActive(true);
                // The rarity text becomes the amount, the sticker count the extra number, the
                // sticker image the icon, and the pack color the extra-text color.
                _stickerPerk.InitializePerk(PerksType.StickerPack, bundle.StickersOfRarityText, bundle.StickerCount, stickerImage, packColor, null);

                // Adding stars if needed.
                if (bundle.StickerRarity != null && bundle.StickersOfRarityText != null)
                { 
                    // A level below 5 lights the first N stars of the 1 to 4 star object (level 3
                    // activates indices 0 to 2); 5 or more uses the separate five-star object.
                    int stickerStarsToOpen = (bundle.StickerRarity.Value).ToLevel();
                    if (stickerStarsToOpen < 5)
                    {
                        _1to4StartsObject.SafeSetActive(true);
                        for(int starIndex = 0; starIndex < _stickerStars.Length; starIndex++)
                        {
                            _stickerStars[starIndex].SafeSetActive(starIndex < stickerStarsToOpen);
                        }
                    }
                    else
                    {
                        _5StartsObject.SafeSetActive(true);
                    }
                    _stickerPerk.DisableDescriptionTextRow();
                }
                else
                {
                    // Without rarity data, the graphic row is hidden and the texts take the pack
                    // color, or black when none is given.
                    _stickerPerk.DisableDescriptionGraphicRow();
                    _stickerPerk.ChangeTextsColor(packColor.HasValue ? packColor.Value : Color.black);
                }

                this.activePerks.Add(_stickerPerk);
            }

            // With no groups the whole container is hidden. Otherwise it becomes the last sibling,
            // which places it last in its parent's order.
            if (groupPerksEnabled == 0)
            {
                // Disabling the whole panel
                if (this.transform.parent != null)
                {
                    this.transform.parent.gameObject.SafeSetActive(false);
                }
                return;
            }
            else
            {
                // Making the whole panel last child
                if (transform.parent != null)
                {
                    transform.parent.SetAsLastSibling();
                }
            }

            // Dealing with center visual representation
            if (groupPerksEnabled == 1)
            {
                // The list can be empty here, when the only group is party shown through
                // _singleParty.
                if (this.activePerks.Any())
                {
                    this.activePerks[0].SetAsSoloBadge(true);
                }
            }
            else
            {
                foreach (var perkView in this.activePerks)
                {
                    perkView.SetAsSoloBadge(false);
                }
            }
        }

        /// <summary>
        /// Only shows and recolors the sticker badge; it does not recount groups or change the
        /// layout the way Initialize does.
        /// </summary>
        public void SetStickerBadge(Color packColor, Sprite stickerImage)
        {
            if (stickerImage != null)
            {
                _stickerPerk.gameObject.SafeSetActive(true);
                _stickerPerk.ChangeIconSprite(stickerImage);
                _stickerPerk.ChangeTextsColor(packColor);
            }
        }

        private void Reset()
        {
            if (_giftPerk != null)
            {
                _giftPerk.gameObject.SafeSetActive(false);
            }
            if (_partyPerk != null)
            {
                _partyPerk.gameObject.SafeSetActive(false);
            }
            if (_hyperPowerPerk != null)
            {
                _hyperPowerPerk.gameObject.SafeSetActive(false);
            }
            if (_turboPerk != null)
            {
                _turboPerk.gameObject.SafeSetActive(false);
            }
            if (_rockNRollPerk != null)
            {
                _rockNRollPerk.gameObject.SafeSetActive(false);
            }
            if (_stickerPerk != null)
            {
                _stickerPerk.gameObject.SafeSetActive(false);
            }
            if (_singleParty != null)
            {
                _singleParty.gameObject.SafeSetActive(false);
            }
        }
    }
}
