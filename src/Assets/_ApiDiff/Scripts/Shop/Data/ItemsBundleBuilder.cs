/*
 * Builds an ItemsBundle through chained calls: CreateItemsBundle is the only way in, each setter
 * writes one or more fields of a single bundle and returns the builder, and Build hands that same
 * bundle back. Later calls overwrite earlier ones, so the last writer of a field wins.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.StickerSystem;
using BoardKings.Timing;

namespace BoardKings.Shop
{
    public class ItemsBundleBuilder
    {
        private readonly ItemsBundle _bundle;

        private ItemsBundleBuilder(string jellyPackageId)
        {
            // Items starts empty, so a bundle built with no Add call has an empty list rather than
            // null.
            _bundle = new ItemsBundle { JellyPackageID = jellyPackageId, Items = new List<PurchasedItem>() };
        }

        public static ItemsBundleBuilder CreateItemsBundle(string jellyPackageId)
        {
            return new ItemsBundleBuilder(jellyPackageId);
        }

        public ItemsBundle Build()
        {
            // No copy is made: calling Build twice returns the same object, and calls after Build
            // still change it.
            return _bundle;
        }

        // An item on sale carries its bonus: the amount shown as extra over the regular pack.
        private ItemsBundleBuilder AddItem(PurchaseItemType itemType, int amount, bool isOnSale, int bonusAmount)
        {
            // Every call adds a new entry, so adding the same type twice gives two items.
            _bundle.Items.Add(new PurchasedItem { ItemType = itemType, Amount = amount });
            // The sale flag is only ever set here, never cleared: AddEnergy(100, true,
            // 20).AddKeys(5) leaves IsOnSale true with a bonus of 20.
            if (isOnSale)
            {
                _bundle.IsOnSale = true;
                _bundle.DisplayBonusAmount = bonusAmount;
            }
            return this;
        }

        public ItemsBundleBuilder AddEnergy(int amount, bool isOnSale = false, int bonusAmount = 0) { return AddItem(PurchaseItemType.Energy, amount, isOnSale, bonusAmount); }
        public ItemsBundleBuilder AddKeys(int amount, bool isOnSale = false, int bonusAmount = 0) { return AddItem(PurchaseItemType.Keys, amount, isOnSale, bonusAmount); }
        public ItemsBundleBuilder AddPremium(int amount, bool isOnSale = false, int bonusAmount = 0) { return AddItem(PurchaseItemType.Premium, amount, isOnSale, bonusAmount); }
        public ItemsBundleBuilder AddJuice(int amount, bool isOnSale = false, int bonusAmount = 0) { return AddItem(PurchaseItemType.Juice, amount, isOnSale, bonusAmount); }

        public ItemsBundleBuilder SetPrice(int price) { _bundle.Price = price; return this; }
        public ItemsBundleBuilder SetFormattedPrice(string formattedPrice) { _bundle.FormattedPrice = formattedPrice; return this; }
        public ItemsBundleBuilder SetPreSaleFormattedPrice(string formattedPrice) { _bundle.PreSaleFormattedPrice = formattedPrice; return this; }
        public ItemsBundleBuilder SetVendorPackageId(string vendorPackageId) { _bundle.VendorPackageID = vendorPackageId; return this; }
        public ItemsBundleBuilder SetVendorPackagePreSaleId(string vendorPackageId) { _bundle.PreSaleVendorPackageID = vendorPackageId; return this; }
        /// <summary>
        /// Overrides whatever sale flag earlier Add calls set, and later Add calls may set it
        /// again.
        /// </summary>
        public ItemsBundleBuilder SetIsOnSale(bool isOnSale) { _bundle.IsOnSale = isOnSale; return this; }
        public ItemsBundleBuilder SetBadgeType(ItemBundleBadgeType badgeType) { _bundle.ItemBundleBadge = badgeType; return this; }
        public ItemsBundleBuilder SetDiscountBadgeState(bool display) { _bundle.DisplayDiscountBadge = display; return this; }
        public ItemsBundleBuilder SetDiscountPercentage(int percent) { _bundle.DisplayDiscountPercent = percent; return this; }
        /// <summary>
        /// Order matters: AddEnergy(100, true, 20) followed by SetSaleAmountBonus(30) ends with 30,
        /// and the reverse order ends with 20.
        /// </summary>
        public ItemsBundleBuilder SetSaleAmountBonus(int amount) { _bundle.DisplayBonusAmount = amount; return this; }
        public ItemsBundleBuilder SetSaleAmountBonusPercent(int percent) { _bundle.DisplayBonusPercent = percent; return this; }
        public ItemsBundleBuilder SetBundleImageUrl(string url) { _bundle.ImageUrl = url; return this; }
        public ItemsBundleBuilder SetStoreSection(StoreSectionType section) { _bundle.StoreSection = section; return this; }
        public ItemsBundleBuilder SetAfterPurchaseParty(bool party) { _bundle.PartyModeEnabled = party; return this; }
        public ItemsBundleBuilder SetHyperPowerDisabled(bool disabled) { _bundle.HyperPowerDisabled = disabled; return this; }

        public ItemsBundleBuilder SetProtectionTime(int minutes)
        {
            // Zero or negative minutes give HasProtection false, while the minutes are stored as
            // passed.
            _bundle.HasProtection = minutes > 0;
            _bundle.ProtectionInMinutes = minutes;
            return this;
        }

        public ItemsBundleBuilder SetStickerPackReward(string packStyleId, int? stickerCount = null, string stickersOfRarityText = null, StickerRarityType? rarity = null)
        {
            // All four fields are written on each call, so a second call with only packStyleId
            // clears the earlier count, text and rarity.
            _bundle.RewardPackStyleId = packStyleId;
            _bundle.StickerCount = stickerCount;
            _bundle.StickersOfRarityText = stickersOfRarityText;
            _bundle.StickerRarity = rarity;
            return this;
        }

        public ItemsBundleBuilder SetPackEndTimeStamp(DateTime utcEndTime)
        {
            // Stored as a Unix timestamp in ticks; pass a UTC time, since the helper converts from
            // UTC.
            _bundle.PackEndTimeStamp = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(utcEndTime);
            return this;
        }
    }
}
