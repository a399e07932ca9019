/*
 * Holds one snapshot of the premium shop from a server response: the regular bundles, one-click
 * offers, special offers and store settings that ShopModel reads. ShopModel uses only the first
 * juice offer and the first special offer.
 */
using System.Collections.Generic;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Types;

namespace BoardKings.Shop
{
    public class PremiumShopData
    {
        public IList<ItemsBundle> ShopItems { get; set; }
        public SpecialOfferData[] SpecialOfferCatalog { get; set; }
        public ItemsBundle OneClickBuyRollsOffer { get; set; }
        public ItemsBundle OneClickBuyGemsOffer { get; set; }
        public ItemsBundle[] OneClickBuyJuiceOffers { get; set; }
        public RangeMap[] OneClickBuyJuiceOffersBalanceRanges { get; set; }
        public StoreSettings StoreSettings { get; set; }

    }
}
