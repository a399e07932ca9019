/*
 * Builds a SpecialOfferData from a set of mock offer option flags. OfferData creates a one-time
 * offer priced at 10 whose bundle uses the offer name for both package ids, sets its expiry timer
 * and picks a shop image in rotation. Each set flag then adjusts the bundle: Party and HyperPower
 * toggle bundle switches, while the other flags call helpers that append fixed-amount items or,
 * for StickerPack, fill randomised sticker fields. The static selectionCounter is shared by all
 * calls, so successive offers cycle through the images.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.StickerSystem;
using BoardKings.Timing;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Shop.Mock
{
    public static class MockShopSpecialOfferTypeExtensions
    {
        private static List<string> PACK_STYLES = new List<string>() { "Basic", "Nice", "Super" };
        /// <summary>
        /// Grows by one per built offer and is never reset; it is only used modulo the image array
        /// length.
        /// </summary>
        private static int selectionCounter = 0;
        public static SpecialOfferData OfferData(this MockShopSpecialOfferOptions options, string OfferName, int hoursLast, string dynamicPopupID)
        {
            // No flags means no offer: callers get null rather than an empty bundle.
            if (options == MockShopSpecialOfferOptions.None) { return null; }

            // Party mode starts off and hyper power starts disabled; the flag checks below flip
            // them.
            ItemsBundle bundle = new ItemsBundle()
            {
                Price = 10,
                VendorPackageID = OfferName,
                JellyPackageID = OfferName,
                PartyModeEnabled = false,
                HyperPowerDisabled = true,
                DynamicPopupId = dynamicPopupID,
                Items = new List<PurchasedItem>()
            };
            
            string[] storeOfferURLs = new string[]
            {
                "https://oilandgasclimateinitiative.com/wp-content/uploads/2017/10/OGCi-about-quote-banner-bg.jpg",
                "https://image.ibb.co/eQyWBK/banner1.png",
                "http://www.barrierscreens.com.au/wp-content/uploads/2014/12/banner-bg.jpg",
            };

            SpecialOfferData offer = new SpecialOfferData()
            {
                SpecialOfferShowTimer = true,
                SpecialOfferTimer = TimestampUtil.GetCurrentTimestampInTicks() + TimeSpan.FromHours(hoursLast).Ticks,
                Name = OfferName,
                IsOneTime = true,
                StoreBundle = bundle,
                SpecialOfferShopImageURL = storeOfferURLs[selectionCounter % storeOfferURLs.Length]
            };
            ++selectionCounter;

            if ((options & MockShopSpecialOfferOptions.Party) != 0)
            {
                offer.StoreBundle.PartyModeEnabled = true;
            }

            if ((options & MockShopSpecialOfferOptions.HyperPower) != 0)
            {
                offer.StoreBundle.HyperPowerDisabled = false;
            }

            if ((options & MockShopSpecialOfferOptions.Coins) != 0)
            {
                // Each item helper appends one fixed-amount PurchasedItem to the Items list
                // created above, in the order of these checks.
                AddCoins(ref offer);
            }

            if ((options & MockShopSpecialOfferOptions.Gems) != 0)
            {
                AddGems(ref offer);
            }

            if ((options & MockShopSpecialOfferOptions.Rolls) != 0)
            {
                AddRolls(ref offer);
            }

            if ((options & MockShopSpecialOfferOptions.Juice) != 0)
            {
                AddJuice(ref offer);
            }

            if ((options & MockShopSpecialOfferOptions.StickerPack) != 0)
            {
                AddStickerPack(ref offer);
            }

            return offer;
        }

        private static void AddCoins(ref SpecialOfferData offer)
        {
            var item = new PurchasedItem()
            {
                ItemType = PurchaseItemType.Keys,
                Amount = 52925
            };

            offer.StoreBundle.Items.Add(item);
        }

        private static void AddGems(ref SpecialOfferData offer)
        {
            var item = new PurchasedItem()
            {
                ItemType = PurchaseItemType.Premium,
                Amount = 2025
            };

            offer.StoreBundle.Items.Add(item);
        }

        private static void AddRolls(ref SpecialOfferData offer)
        {
            var item = new PurchasedItem()
            {
                ItemType = PurchaseItemType.Energy,
                Amount = 375
            };

            offer.StoreBundle.Items.Add(item);
        }

        private static void AddJuice(ref SpecialOfferData offer)
        {
            var item = new PurchasedItem()
            {
                ItemType = PurchaseItemType.Juice,
                Amount = 40
            };

            offer.StoreBundle.Items.Add(item);
        }

        private static void AddStickerPack(ref SpecialOfferData offer)
        {
            // Unity's int Random.Range excludes its upper bound, so the count is 1 to 9 and the
            // rarity minimum below is 2 to 5.
            uint stickerCount = (uint)UnityEngine.Random.Range(1, 10);

            offer.StoreBundle.StickerCount = (int) stickerCount;

            offer.StoreBundle.StickersOfRarityText = string.Format("MIN {0} OF", UnityEngine.Random.Range(2, 6));

            offer.StoreBundle.RewardPackStyleId = PACK_STYLES.GetRandom();

            // Pack end time is the current timestamp plus the tick count for 1000 seconds.
            offer.StoreBundle.PackEndTimeStamp = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(DateTime.Now) + TimestampUtil.GetTicksFromSeconds(1000f);

            // Rarity is fixed at Star_2 whatever the random counts come out as.
            offer.StoreBundle.StickerRarity = StickerRarityType.Star_2;
        }
    }
}
