/*
 * Describes one shop package as the server sends it: its purchasable items, store and pre-sale
 * product IDs, display prices and badges, and optional sticker and protection details. The methods
 * derive totals and flags from these fields, and ShopModel fills in the formatted prices
 * afterwards from billing product details.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.StickerSystem;
using MideRel.Extensions;

namespace BoardKings.Shop
{
    public class ItemsBundle
    {
        public List<PurchasedItem> Items { get; set; }
        public string JellyPackageID { get; set; }
        public string VendorPackageID { get; set; }
        public string PreSaleVendorPackageID { get; set; }
        public int DisplayBonusAmount { get; set; }
        public int DisplayDiscountPercent { get; set; }
        public ItemBundleBadgeType ItemBundleBadge { get; set; }
        public int Price { get; set; }
        public bool IsOnSale { get; set; }
        public bool DisplayDiscountBadge { get; set; }
        public string FormattedPrice { get; set; }
        public string PreSaleFormattedPrice { get; set; }
        public int DisplayBonusPercent { get; set; }
        public string ImageUrl { get; set; }
        public StoreSectionType StoreSection { get; set; }
        public bool PartyModeEnabled { get; set; }
        public bool HyperPowerDisabled { get; set; }
        public bool HasProtection { get; set; }
        public int ProtectionInMinutes { get; set; }
        public string DynamicPopupId { get; set; }
        public string RewardPackStyleId { get; set; }
        public int? StickerCount { get; set; }
        public string StickersOfRarityText { get; set; }
        public StickerRarityType? StickerRarity { get; set; }
        public long PackEndTimeStamp { get; set; }

        public PurchasedItem FirstItem
        {
            // Throws if Items is empty, since LINQ First requires at least one element.
            get { return Items.First(); }
        }

        public bool HasStickerReward()
        {
            return !RewardPackStyleId.IsNullOrEmpty();
        }

        public long GetTotalForItemType(PurchaseItemType itemType)
        {
            // Each matching amount is widened to long before summing. For items Keys 100, Keys 250
            // and Cash 40, the Keys total is 350, and a type with no items gives 0.
            return Items.Where(item => item.ItemType == itemType).Sum(item => (long)item.Amount);
        }

        public bool IsInApp()
        {
            // ShopModel combines a false result here with a first item of type Keys to detect
            // coins-type packages.
            return !VendorPackageID.IsNullOrEmpty();
        }
    }
}
