/*
 * Shows the bonus badges that go with a purchasable item bundle. Initialize first hides every
 * badge through Reset, then counts bonus categories: one combined slot for the hyper, gift,
 * rock'n'roll and turbo badges (only the first that applies, in that order), plus party, sticker
 * pack and juice. With more than one category it uses the plain fields; otherwise it uses the
 * _Single fields and scales the container up. The sticker badge starts with fallback visuals and
 * is restyled later, when the active album's pack assets arrive.
 */
using BoardKings.Shop;
using System;
using BoardKings.Economy;
using BoardKings.GUI.Shop;
using BoardKings.GUI.StickerBook;
using BoardKings.LoginSettings;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Utils;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using UnityEngine.UI;
namespace BoardKings.GUI.Popup
{
    public class DynamicIAPBonusesController : MonoBehaviour
    {
        /// <summary>
        /// Pairs the label that shows the juice amount with the object that is switched on to show
        /// it.
        /// </summary>
        [Serializable]
        public class JUICE_BONUS
        {
            public Text text;
            public GameObject prefab;
        }

        [Header("Power Ups prefabs")] [SerializeField]
        private PerksBadgeContainerView _partyPerk;
        [SerializeField]
        private PerksBadgeContainerView _giftPerk;
        [SerializeField]
        private PerksBadgeContainerView _hyperPowerPerk;
        [SerializeField]
        private PerksBadgeContainerView _rockNRollPerk;
        [SerializeField]
        private PerksBadgeContainerView _turboPerk;

        [SerializeField]
        private PerksBadgeContainerView _giftPerk_Single;
        [SerializeField]
        private PerksBadgeContainerView _hyperPowerPerk_Single;
        [SerializeField]
        private PerksBadgeContainerView _rockNRollPerk_Single;
        [SerializeField]
        private PerksBadgeContainerView _turboPerk_Single;

        [SerializeField]
        private ShopStickerPackBadge _shopStickerPackBadge;
        [SerializeField]
        private ShopStickerPackBadge _shopStickerPackBadge_Single;

        [SerializeField]
        private JUICE_BONUS _juiceBonus;
        [SerializeField]
        private JUICE_BONUS _juiceBonus_Single;

        /// <summary>
        /// Must be called again for each bundle shown; Reset at the start turns off any badge left
        /// from an earlier call.
        /// </summary>
        public void Initialize(ItemsBundle bundle,
            HyperPowerBanner hyperPower,
            IStickerBookService stickerBookService, IStickerBookAssetProvider stickerBookAssetProvider, IJellyLogger logger)
        {
            bool hyper = !bundle.HyperPowerDisabled && hyperPower != null && hyperPower.ShowHyper;
            bool rockAndRoll = !bundle.HyperPowerDisabled && hyperPower != null && hyperPower.ShowRockAndRoll;
            bool turbo = !bundle.HyperPowerDisabled && hyperPower != null && hyperPower.ShowTurbo;
            bool party = bundle.PartyModeEnabled;
            // && binds tighter than ||, so gift holds when the bundle allows hyper power with
            // UseMultiplier and either rock'n'roll or turbo is on, or when both of those are on
            // (each of which already implies a non-null banner). Because hyper is checked first
            // below, gift only shows when hyper is off.
            bool gift = !bundle.HyperPowerDisabled && hyperPower != null && hyperPower.UseMultiplier && (rockAndRoll || turbo) || (rockAndRoll && turbo);
            long juice = bundle.GetTotalForItemType(PurchaseItemType.Juice);
            Reset();
            // The four power badges share one slot, so at most four categories are counted.
            // Example: rock'n'roll, party, no sticker, juice 0 gives 2, so the plain
            // _rockNRollPerk and _partyPerk are used at normal scale.
            int perksCount = (hyper || gift || rockAndRoll || turbo ? 1 : 0) + (party ? 1 : 0) + (bundle.HasStickerReward() ? 1 : 0) + (juice > 0 ? 1 : 0);
            if (hyper)
            {
                ActivatePerk((perksCount > 1 ? _hyperPowerPerk : _hyperPowerPerk_Single) ,null);
            }
            else if (gift)
            {
                ActivatePerk(perksCount > 1 ? _giftPerk : _giftPerk_Single, null);
            }
            else if (rockAndRoll)
            {
                // hyperPower is non-null here because rockAndRoll can only be true with a non-null
                // banner; its capacity multiplier becomes the badge text.
                ActivatePerk(perksCount > 1 ? _rockNRollPerk : _rockNRollPerk_Single, hyperPower.CapacityMultiplier.ToString());
            }
            else if (turbo)
            {
                // The int cast drops any fractional part of the turbo factor before it becomes
                // badge text.
                ActivatePerk(perksCount > 1 ? _turboPerk : _turboPerk_Single, ((int)hyperPower.TurboFactor).ToString());
            }
            if (party)
            {
                // Party has only one badge, used whatever the count.
                ActivatePerk(_partyPerk, null);
            }
            if (bundle.HasStickerReward())
            {
                SetUpStickersBadge(perksCount > 1 ? _shopStickerPackBadge : _shopStickerPackBadge_Single, bundle, stickerBookService, stickerBookAssetProvider);
            }
            if (juice > 0)
            {
                SetUpJuice(perksCount > 1 ? _juiceBonus : _juiceBonus_Single, juice);
            }

            // A zero count hides the whole parent object; any other count shows it. Without a
            // parent this step is skipped.
            if (transform.parent != null)
            {
                GameObjectUtils.SafeSetActive (transform.parent.gameObject, perksCount != 0);
            }

            // A lone badge is enlarged to 1.25; several badges keep scale 1. Example: only 500
            // juice gives count 1, so _juiceBonus_Single shows at 1.25.
            transform.localScale = perksCount == 1 ? new Vector3(1.25f,1.25f,1.25f) : Vector3.one;
        }

        private void ActivatePerk(PerksBadgeContainerView perksBadgeContainerView, string extraText)
        {
            GameObjectUtils.SafeSetActive(perksBadgeContainerView.gameObject, true);
     
            // A null or empty extra text only enables the perk; any other text initializes it with
            // that text.
            if (string.IsNullOrEmpty(extraText))
            {
                perksBadgeContainerView.EnablePerk();
            }
            else
            {
                perksBadgeContainerView.InitializePerk(extraText);
            }
        }

        public void SetUpStickersBadge(ShopStickerPackBadge shopStickerPackBadge, ItemsBundle itemsBundle, IStickerBookService stickerBookService, IStickerBookAssetProvider StickerBookAssetProvider)
        {
            string styleId = itemsBundle.RewardPackStyleId;
            string albumId = stickerBookService.ActiveAlbumId;
            
            // Missing bundle data falls back: null rarity text becomes empty, no rarity gives 0
            // stars and no count gives 0 stickers. Colours and image start from the fallback pack
            // styling.
            var visualData = new StickerPackBadgeVisualData
            {
                StyleImage = StickerExtensions.GetFallbackPackIndicator(),
                StickersOfRarityText = (itemsBundle.StickersOfRarityText ?? string.Empty),
                NumberOfStars = itemsBundle.StickerRarity.HasValue ? itemsBundle.StickerRarity.Value.ToLevel() : 0,
                StickersCount = itemsBundle.StickerCount ?? 0,
                StyleColor = StickerExtensions.GetFallbackPackTextColor(),
                TextColor = StickerExtensions.GetFallbackPackTextColor()
            };

            shopStickerPackBadge.Initialize(visualData);

            // With no active album the badge keeps its fallback visuals; otherwise the pack assets
            // are loaded and applied when the promise resolves.
            if (!string.IsNullOrEmpty(albumId))
            {
                StickerBookAssetProvider
                    .GetAlbumPackAssets(albumId)
                    .Then(packAssets =>
                    {
                        var packSkin = packAssets.PackSkins.GetSkinById(itemsBundle.RewardPackStyleId);
                        // An unknown style id or a skin without a sprite leaves the fallback
                        // visuals in place.
                        if (packSkin == null || packSkin.IndicationSprite.IsNull())
                        {
                            return;
                        }

                        // The same visualData instance given to Initialize is changed here, and
                        // Update is then called on it.
                        visualData.StyleImage = packSkin.IndicationSprite;
                        visualData.StyleColor = packSkin.PackColor;
                        visualData.TextColor = packSkin.PackColor;
                        visualData.Update();
                    });
            }

        }

        private void SetUpJuice(JUICE_BONUS juice, long amount)
        {
            // The amount is shown in the short comma cash format, and the prefab is then switched
            // on directly.
            juice.text.text = StringFormattingUtils.GetCommaShortFormatCash (amount);
            juice.prefab.SetActive(true);
        }


        private void Reset ()
        {
            // Both the plain and _Single variants of every badge are turned off, so only badges
            // chosen by the current call stay visible.
            GameObjectUtils.SafeSetActive (_giftPerk.gameObject, false);
            GameObjectUtils.SafeSetActive(_partyPerk.gameObject, false);
            GameObjectUtils.SafeSetActive (_hyperPowerPerk.gameObject,false);
            GameObjectUtils.SafeSetActive (_turboPerk.gameObject, false);
            GameObjectUtils.SafeSetActive (_rockNRollPerk.gameObject, false);

            GameObjectUtils.SafeSetActive(_giftPerk_Single.gameObject, false);
            GameObjectUtils.SafeSetActive (_hyperPowerPerk_Single.gameObject, false);
            GameObjectUtils.SafeSetActive (_turboPerk_Single.gameObject, false);
            GameObjectUtils.SafeSetActive (_rockNRollPerk_Single.gameObject, false);

            GameObjectUtils.SafeSetActive(_shopStickerPackBadge.gameObject, false);
            GameObjectUtils.SafeSetActive(_shopStickerPackBadge_Single.gameObject, false);


            GameObjectUtils.SafeSetActive (_juiceBonus.prefab, false);
            GameObjectUtils.SafeSetActive (_juiceBonus_Single.prefab, false);

        }
    }
}
