using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.ServerObjects;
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

        public PurchasedItem FirstItem
        {
            get { return Items.First(); }
        }

        public bool IsInApp()
        {
            return !VendorPackageID.IsNullOrEmpty();
        }
    }
}
