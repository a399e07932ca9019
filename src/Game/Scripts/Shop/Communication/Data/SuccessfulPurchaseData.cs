/*
 * A plain data holder for the results of a completed purchase: the bought bundle and its items, a
 * sticker flag, the premium currency amount, the transaction id, and any new special or navigation
 * offer.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Navigation;
using BoardKings.Shop;

namespace BoardKings.GUI.Shop.Communication.Data
{
    public class SuccessfulPurchaseData
    {
        public ItemsBundle ItemBundle;
        public List<PurchasedItem> PurchasedItems;
        public bool IsStickersPurchased;
        public int CurrentPremiumCurrencyAmount;
        public string TransactionId;
        public SpecialOfferData NewSpecialOffer;
        public NavigationOffer NewNavigationOffer;
    }
}
