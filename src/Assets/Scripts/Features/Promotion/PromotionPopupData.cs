/*
 * Serializable data bag describing a promotional popup: a background image address, a gem price
 * and item bundle, buttons, description, identifier, an optional dynamic prize, sticker packs and
 * the navigation action to run. It holds no logic, and all data members are auto-properties with
 * public setters.
 */
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Navigation;
using BoardKings.Shop;
using BoardKings.StickerSystem;
using System;
using System.Collections.Generic;

namespace BoardKings.Promotion
{
    [Serializable]
    public class PromotionPopupData
    {
        public PromotionPopupData()
        {

        }

        public string BackgroundUrl { get; set; }

        public int GemPriceForItemBundle { get; set; }

        public Coordinates CenterCoordinates { get; set; }

        public PromotionButton[] Buttons { get; set; }

        public ItemsBundle ItemBundle { get; set; }

        public string PromoDescription { get; set; }

        public string PromoPopupID { get; set; }

        public BKResource DynamicPrize { get; set; }

        public List<StickerPack> Stickers { get; set; }

        public NavigationActionType PromotionalPopupAction { get; set; }
    }
}
