/*
 * Builds hard-coded special offers. GetSpecialOfferData picks one of two private builders. Each
 * builder passes an id, a duration in hours, a fixed item list, a price and two flags to
 * GetSpecialOfferDataBase, then sets a banner image URL on the result. Every call builds a new
 * object and reads the clock again, so each returned offer expires a fixed number of hours after
 * that call.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Timing;

namespace BoardKings.Shop.Mock
{
    public static class MockShopSpecialOffers
    {
        /// <summary>
        /// Each id is reused as the offer Name and as both package IDs of its bundle, so changing
        /// an id changes all three.
        /// </summary>
        private const string FIRST_SPECIAL_OFFER = "FirstOffer";
        private const string SECOND_SPECIAL_OFFER = "SecondOffer";

        /// <summary>
        /// Returns the first offer unless useSecondOffer is true.
        /// </summary>
        public static SpecialOfferData GetSpecialOfferData(bool useSecondOffer = false)
        {
            return useSecondOffer ? GetSecondarySpecialOfferData() : GetPrimarySpecialOfferData();
        }

        private static SpecialOfferData GetPrimarySpecialOfferData()
        {
            // First offer: it lasts 5 hours and costs 40, with party mode off and hyper power on.
            // Because hasHyperPower is true, the base builder sets HyperPowerDisabled to false.
            var specialOfferData = GetSpecialOfferDataBase(FIRST_SPECIAL_OFFER, 5,
                                                                            new List<PurchasedItem>
                                                                            {
                                                                                new PurchasedItem
                                                                                {
                                                                                    ItemType = PurchaseItemType.Keys,
                                                                                    Amount = 999000000
                                                                                },
                                                                                new PurchasedItem
                                                                                {
                                                                                    ItemType = PurchaseItemType.Premium,
                                                                                    Amount = 2225
                                                                                },
                                                                                new PurchasedItem
                                                                                {
                                                                                    ItemType = PurchaseItemType.Energy,
                                                                                    Amount = 325
                                                                                },
                                                                                new PurchasedItem
                                                                                {
                                                                                    ItemType = PurchaseItemType.Juice,
                                                                                    Amount = 50
                                                                                }
                                                                            },
                                                                            40, false, true);
            
            // The base builder leaves the image URL unset, so it is filled in here after the
            // shared fields.
            specialOfferData.SpecialOfferShopImageURL = "https://image.ibb.co/eQyWBK/banner1.png";

            return specialOfferData;
        }

        private static SpecialOfferData GetSecondarySpecialOfferData()
        {
            // Second offer: it lasts 20 hours and costs 20, with party mode on. hasHyperPower is
            // left at its default of false, so the bundle gets HyperPowerDisabled true.
            var specialOfferData = GetSpecialOfferDataBase(SECOND_SPECIAL_OFFER, 20,
                                                                                new List<PurchasedItem>
                                                                                {
                                                                                    new PurchasedItem
                                                                                    {
                                                                                        ItemType = PurchaseItemType.Keys,
                                                                                        Amount = 1234567
                                                                                    },
                                                                                    new PurchasedItem
                                                                                    {
                                                                                        ItemType = PurchaseItemType.Premium,
                                                                                        Amount = 1500
                                                                                    },
                                                                                    new PurchasedItem
                                                                                    {
                                                                                        ItemType = PurchaseItemType.Energy,
                                                                                        Amount = 100
                                                                                    },
                                                                                    new PurchasedItem
                                                                                    {
                                                                                        ItemType = PurchaseItemType.Juice,
                                                                                        Amount = 60
                                                                                    }
                                                                                },
                                                                                20, true);
            
            specialOfferData.SpecialOfferShopImageURL = "https://image.ibb.co/eweGdz/banner2.png";

            return specialOfferData;
        }

        /// <summary>
        /// Fills the fields both offers share. The timer is always shown, the offer is always
        /// one-time, and the bundle holds the given items and price. hasHyperPower is stored
        /// inverted, as HyperPowerDisabled.
        /// </summary>
        private static SpecialOfferData GetSpecialOfferDataBase(string id, int hoursLast, List<PurchasedItem> offerItems,
                                                                int price, bool partyMode = false, bool hasHyperPower = false)
        {
            // Expiry is the current tick count plus the duration in ticks, and one hour is
            // 36,000,000,000 ticks. So hoursLast 5 adds 180,000,000,000 and hoursLast 20 adds
            // 720,000,000,000.
            return new SpecialOfferData
            {
                SpecialOfferShowTimer = true,
                SpecialOfferTimer = GetCurrentServerTimestampInTicks() + TimeSpan.FromHours(hoursLast).Ticks,
                StoreBundle = new ItemsBundle
                {
                    Items = offerItems,
                    Price = price,
                    VendorPackageID = id,
                    JellyPackageID = id,
                    PartyModeEnabled = partyMode,
                    HyperPowerDisabled = !hasHyperPower
                },
                Name = id,
                IsOneTime = true
            };
        }

        /// <summary>
        /// This is the single place where the current time is read for every expiry. The added
        /// TimeSpan ticks only line up if it returns 100-nanosecond ticks.
        /// </summary>
        private static long GetCurrentServerTimestampInTicks()
        {
            return TimestampUtil.GetCurrentTimestampInTicks();
        }
    }
}
