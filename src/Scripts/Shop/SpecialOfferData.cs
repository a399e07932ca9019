/*
 * Holds the data of one special offer: its item bundle, an expiry timestamp, flags for timer
 * display and one-time use, two image URLs and a name. SpecialOfferWrapper pairs that data with a
 * SaleTimer and with sprites that are assigned after construction.
 */
using System;
using BoardKings.StickerSystem;
using BoardKings.Timing.SaleTimer;
using UnityEngine;
using BoardKings.Economy;

namespace BoardKings.Shop
{
    [Serializable]
    public class SpecialOfferData
    {
        public SpecialOfferData()
        {
        }

        public ItemsBundle StoreBundle { get; set; }
        public long SpecialOfferTimer { get; set; }
        public bool SpecialOfferShowTimer { get; set; }
        public bool IsOneTime { get; set; }
        public string SpecialOfferShopImageURL { get; set; }
        public string SpecialOfferNavigationImageURL { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            // A missing StoreBundle reports a bundle count of 0 instead of throwing.
            return string.Format("BundleCount: {0}, Timer: {1}, IsOneTime: {2}, ShopURL: {3}",
                StoreBundle == null ? 0 : StoreBundle.Items.Count,
                SpecialOfferTimer,
                IsOneTime,
                SpecialOfferShopImageURL);
        }
    }

    public class SpecialOfferWrapper
    {
        public SpecialOfferWrapper(SpecialOfferData data, SaleTimer saleTimer)
        {
            Data = data;
            SaleTimer = saleTimer;
        }

        /// <summary>
        /// Data and SaleTimer are fixed by the constructor; the sprites stay null until set.
        /// </summary>
        public SpecialOfferData Data { get; private set; }

        public SaleTimer SaleTimer { get; private set; }

        public Sprite Sprite { get; set; }

        public Sprite NavigationSprite { get; set; }
    }
}
