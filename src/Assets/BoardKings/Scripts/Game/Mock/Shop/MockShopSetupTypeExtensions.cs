/*
 * Builds fake premium shop contents for a chosen mock setup type, so shop code can be fed data
 * without a live store. ToMockShopData is the single public entry point: it passes the setup type
 * through three switches that pick the shop item list and the two one-click offers. It then adds a
 * juice offer array and a matching balance range table, which are the same for every setup. Every
 * helper builds new objects through the ItemsBundleBuilder chain on each call, so calls share no
 * state, and any time field based on DateTime.UtcNow is measured from the moment of that call. The
 * juice range table points at juice offers by array position, so the two juice helpers must stay
 * in step.
 */
using System;
using System.Collections.Generic;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Game.ServerMock.Server;
using BoardKings.GUI.Shop.Communication;
using BoardKings.StickerSystem;
using BoardKings.Types;

namespace BoardKings.Shop.Mock
{
    /// <summary>
    /// Static extension holder that turns a MockShopSetupType value into a complete mock shop;
    /// nothing in it is cached, so every conversion produces new bundle objects.
    /// </summary>
    public static class MockShopSetupTypeExtensions
    {
        /// <summary>
        /// Entry point called on a setup value, for example
        /// MockShopSetupType.BundlesTestB.ToMockShopData(). The setup type drives three of the five
        /// fields; the two juice fields ignore it.
        /// </summary>
        public static PremiumShopData ToMockShopData(this MockShopSetupType mockShopSetupType)
        {
            // Worked example for BundlesTestB: ShopItems comes from GetBundleTestBShopItems (12
            // bundles), the rolls offer slot gets GetOneClickBuyBundleOffer, and the gems offer
            // slot gets GetOneClickBuyGemsOffer. Any value not named in the switches (the default
            // branch) gets the 12-bundle default list, the rolls offer and the bundle offer.
            return new PremiumShopData
            {
                ShopItems = GetMockShopItems(mockShopSetupType),
                OneClickBuyRollsOffer = GetMockOneClickBuyRollsItem(mockShopSetupType),
                OneClickBuyGemsOffer = GetMockOneClickBuyGemsItem(mockShopSetupType),
                OneClickBuyJuiceOffers = GetOneClickBuyJuiceOffers(),
                OneClickBuyJuiceOffersBalanceRanges = GetOneClickBuyJuiceRangeMap()
            };
        }

        /// <summary>
        /// Picks the bundle placed in the one-click rolls slot of PremiumShopData. Despite the slot
        /// name, the two test setups get the mixed energy and premium bundle instead of an
        /// energy-only bundle.
        /// </summary>
        private static ItemsBundle GetMockOneClickBuyRollsItem(this MockShopSetupType mockShopSetupType)
        {
            // Each case builds a new bundle, so two shop data objects never share the same
            // ItemsBundle instance.
            switch (mockShopSetupType)
            {
                // DefaultOdd returns the same result as the default branch, so removing this case
                // would not change behaviour.
                case MockShopSetupType.DefaultOdd: return GetOneClickBuyRollsOffer();
                // BundlesTestB gets the mixed bundle (10000 energy plus 999 premium) in the rolls
                // slot.
                case MockShopSetupType.BundlesTestB: return GetOneClickBuyBundleOffer();
                // BundlesTestC behaves like BundlesTestB for this slot.
                case MockShopSetupType.BundlesTestC: return GetOneClickBuyBundleOffer();
                // Every other setup gets the energy-only bundle of 6000 energy.
                default: return GetOneClickBuyRollsOffer();
            }
        }

        /// <summary>
        /// Picks the bundle placed in the one-click gems slot. Only BundlesTestB gets the
        /// premium-only offer; every other branch returns the mixed bundle offer.
        /// </summary>
        private static ItemsBundle GetMockOneClickBuyGemsItem(this MockShopSetupType mockShopSetupType)
        {
            // Swapping a case here changes only the gems slot; the rolls slot is chosen separately
            // by GetMockOneClickBuyRollsItem.
            switch (mockShopSetupType)
            {
                // DefaultOdd gets the mixed bundle here, although its rolls slot holds the
                // energy-only offer.
                case MockShopSetupType.DefaultOdd: return GetOneClickBuyBundleOffer();
                // BundlesTestB is the only case that reaches GetOneClickBuyGemsOffer (5500 premium
                // with a sticker pack and a pack end time).
                case MockShopSetupType.BundlesTestB: return GetOneClickBuyGemsOffer();
                // BundlesTestC puts the mixed bundle in both one-click slots.
                case MockShopSetupType.BundlesTestC: return GetOneClickBuyBundleOffer();
                // The default branch also returns the mixed bundle, matching the DefaultOdd and
                // BundlesTestC cases.
                default: return GetOneClickBuyBundleOffer();
            }
        }

        /// <summary>
        /// Chooses which full item list fills ShopItems. Each list is built from scratch per call,
        /// so a caller may change the returned list without affecting later calls.
        /// </summary>
        private static List<ItemsBundle> GetMockShopItems(this MockShopSetupType mockShopSetupType)
        {
            // The three named setups map one-to-one to their own list builders; every other value
            // falls through to the default catalogue.
            switch (mockShopSetupType)
            {
                // DefaultOdd gets the shorter eight-bundle catalogue, which adds a sticker pack to
                // the small dice bundle.
                case MockShopSetupType.DefaultOdd: return GetDefaultOddShopItems();
                // BundlesTestB gets the 12-bundle catalogue with the mixed BundlePackagesSection
                // entries that use the three-argument AddEnergy and AddPremium overloads.
                case MockShopSetupType.BundlesTestB: return GetBundleTestBShopItems();
                // BundlesTestC gets a 12-bundle catalogue shaped like test B, but with plain
                // amounts and fewer sale flags.
                case MockShopSetupType.BundlesTestC: return GetBundleTestCShopItems();
                // Any unlisted setup value gets the default 12-bundle catalogue.
                default: return GetDefaultShopItems();
            }
        }

        //Fake store defined
        private static List<ItemsBundle> GetDefaultShopItems()
        {
            // Twelve bundles in three sections: ids "1" to "3" are energy bundles in
            // RollPackagesSection, ids "4" to "6" are key bundles in CoinPackagesSection, and
            // "package_7" to "package_12" are premium bundles in GemPackagesSection. The ids keep
            // counting across sections rather than restarting. Only the premium bundles carry a
            // formatted price and a vendor package id; the energy and key bundles set only a
            // numeric price. Bundle "6" sets a pack end time one minute after the list is built,
            // so a fresh call resets that countdown.
            return new List<ItemsBundle>
            {
                //Dice
                ItemsBundleBuilder.CreateItemsBundle("1")
                    .AddEnergy(10)
                    .SetPrice(50)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_S.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("2")
                    .AddEnergy(30)
                    .SetPrice(125)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_M.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("3")
                    .AddEnergy(65)
                    .SetPrice(250)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_L.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .Build(),

                //Coins
                ItemsBundleBuilder.CreateItemsBundle("4")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Coins_S.png")
                    .AddKeys(2000)
                    .SetPrice(87)
                    .SetStoreSection(StoreSectionType.CoinPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .Build(),

                ItemsBundleBuilder.CreateItemsBundle("5")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Coins_M.png")
                    .AddKeys(8000)
                    .SetPrice(160)
                    .SetIsOnSale(true)
                    .SetBadgeType(ItemBundleBadgeType.Hot)
                    .SetStoreSection(StoreSectionType.CoinPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("6")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Coins_L.png")
                    .AddKeys(15000)
                    .SetPrice(220)
                    .SetStickerPackReward("PurplePackStyle")
                    .SetPackEndTimeStamp(DateTime.UtcNow + TimeSpan.FromMinutes(1))
                    .SetStoreSection(StoreSectionType.CoinPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .Build(),

                //Gems
                ItemsBundleBuilder.CreateItemsBundle("package_7")
                    .AddPremium(100)
                    .SetPrice(1)
                    .SetFormattedPrice("$0.90")
                    .SetVendorPackageId("vendor_package_7")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(true)
                    .SetBadgeType(ItemBundleBadgeType.BestSeller)
                    .SetAfterPurchaseParty(true)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XS.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .SetProtectionTime(120)
                    .SetHyperPowerDisabled(true)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_8")
                    .AddPremium(200)
                    .SetPrice(2)
                    .SetFormattedPrice("$1.90")
                    .SetVendorPackageId("vendor_package_8")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(true)
                    .SetBadgeType(ItemBundleBadgeType.BestSeller)
                    .SetDiscountBadgeState(true)
                    .SetDiscountPercentage(40)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_S.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .SetProtectionTime(150)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_9")
                    .AddPremium(500)
                    .SetPrice(3)
                    .SetFormattedPrice("$2.90")
                    .SetVendorPackageId("vendor_package_9")
                    .SetAfterPurchaseParty(true)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_M.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .SetProtectionTime(30)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_10")
                    .AddPremium(1000)
                    .SetPrice(4)
                    .SetFormattedPrice("$3.90")
                    .SetVendorPackageId("vendor_package_10")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_L.png")
                    .SetIsOnSale(true)
                    .SetSaleAmountBonusPercent(50)
                    .SetBadgeType(ItemBundleBadgeType.BestValue)
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .SetProtectionTime(60)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_11")
                    .AddPremium(5000)
                    .SetPrice(30)
                    .SetFormattedPrice("$29.90")
                    .SetVendorPackageId("vendor_package_11")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XL.png")
                    .SetIsOnSale(true)
                    .SetBadgeType(ItemBundleBadgeType.Hot)
                    .SetDiscountBadgeState(true)
                    .SetDiscountPercentage(40)
                    .SetAfterPurchaseParty(true)
                    .SetProtectionTime(120)
                    .SetHyperPowerDisabled(true)
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_12")
                    .AddPremium(10000)
                    .SetPrice(60)
                    .SetFormattedPrice("$59.90")
                    .SetVendorPackageId("vendor_package_12")
                    .SetIsOnSale(true)
                    .SetDiscountBadgeState(true)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XXL.png")
                    .SetProtectionTime(150)
                    .SetDiscountPercentage(20)
                    .SetAfterPurchaseParty(true)
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build()
            };
        }

        //Fake store defined with add ons
        private static List<ItemsBundle> GetDefaultOddShopItems()
        {
            // Eight bundles: two energy bundles ("1", "2"), one key bundle ("3") and five premium
            // bundles ("package_4" to "package_8"). The ids are renumbered relative to the default
            // list, so the same id can name a different bundle in different setups; for example
            // "package_7" is 100 premium in the default list but 1000 premium here. Compared with
            // the default list, energy bundle "1" also grants the "YellowPackStyle" sticker pack.
            // The formatted prices are literal strings passed alongside the numeric prices; this
            // code does not derive one from the other.
            return new List<ItemsBundle>
            {
                //Dice
                ItemsBundleBuilder.CreateItemsBundle("1")
                    .AddEnergy(10)
                    .SetPrice(50)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_S.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .SetStickerPackReward("YellowPackStyle")
                    .SetHyperPowerDisabled(true)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("2")
                    .AddEnergy(30)
                    .SetPrice(125)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_M.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .Build(),

                //Coins
                ItemsBundleBuilder.CreateItemsBundle("3")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Coins_S.png")
                    .AddKeys(2000)
                    .SetPrice(87)
                    .SetHyperPowerDisabled(true)
                    .SetStoreSection(StoreSectionType.CoinPackagesSection)
                    .Build(),

                //Gems
                ItemsBundleBuilder.CreateItemsBundle("package_4")
                    .AddPremium(100)
                    .SetPrice(1)
                    .SetFormattedPrice("$0.90")
                    .SetVendorPackageId("vendor_package_4")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(true)
                    .SetBadgeType(ItemBundleBadgeType.BestSeller)
                    .SetAfterPurchaseParty(true)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XS.png")
                    .SetProtectionTime(120)
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_5")
                    .AddPremium(200)
                    .SetPrice(2)
                    .SetFormattedPrice("$1.90")
                    .SetVendorPackageId("vendor_package_5")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(true)
                    .SetBadgeType(ItemBundleBadgeType.BestSeller)
                    .SetDiscountBadgeState(true)
                    .SetDiscountPercentage(40)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_S.png")
                    .SetProtectionTime(30)
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_6")
                    .AddPremium(500)
                    .SetPrice(3)
                    .SetFormattedPrice("$2.90")
                    .SetVendorPackageId("vendor_package_6")
                    .SetAfterPurchaseParty(true)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_M.png")
                    .SetProtectionTime(60)
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_7")
                    .AddPremium(1000)
                    .SetPrice(4)
                    .SetFormattedPrice("$3.90")
                    .SetVendorPackageId("vendor_package_7")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_L.png")
                    .SetIsOnSale(true)
                    .SetSaleAmountBonusPercent(50)
                    .SetBadgeType(ItemBundleBadgeType.BestValue)
                    .SetProtectionTime(120)
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_8")
                    .AddPremium(5000)
                    .SetPrice(30)
                    .SetFormattedPrice("$29.90")
                    .SetVendorPackageId("vendor_package_8")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XL.png")
                    .SetIsOnSale(true)
                    .SetBadgeType(ItemBundleBadgeType.Hot)
                    .SetDiscountBadgeState(true)
                    .SetDiscountPercentage(40)
                    .SetAfterPurchaseParty(true)
                    .SetProtectionTime(150)
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .Build()
            };
        }

        //Bundles test
        private static List<ItemsBundle> GetBundleTestBShopItems()
        {
            // Twelve bundles: three energy bundles, three premium bundles in GemPackagesSection,
            // and six bundles ("package_7" to "package_12") in BundlePackagesSection that grant
            // energy, premium or both. Several bundles call AddEnergy or AddPremium with three
            // arguments, for example AddEnergy(42, true, 10); how the extra arguments are used is
            // up to ItemsBundleBuilder. Bundle "1" sets a pack end time 100 minutes ahead, and
            // "package_8" sets one 1.5 minutes ahead, both measured from the moment this method
            // runs. "package_11" is the only entry in this file that sets a pre-sale formatted
            // price.
            return new List<ItemsBundle>
            {
                //Dice
                ItemsBundleBuilder.CreateItemsBundle("1")
                    .AddEnergy(15)
                    .SetPrice(100)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/B+test/PS_PIC_Dice_S+1.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .SetHyperPowerDisabled(false)
                    .SetStickerPackReward("Nice", 8, "MIN 1 OF", StickerRarityType.Star_2)
                    .SetPackEndTimeStamp(DateTime.UtcNow + TimeSpan.FromMinutes(100))
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("2")
                    .AddEnergy(25)
                    .SetPrice(150)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/B+test/PS_PIC_Dice_M+1.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("3")
                    .AddEnergy(40)
                    .SetPrice(200)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/B+test/PS_PIC_Dice_L+1.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .Build(),

                ItemsBundleBuilder.CreateItemsBundle("package_4")
                    .AddPremium(400)
                    .SetPrice(5)
                    .SetFormattedPrice("$4.99")
                    .SetVendorPackageId("vendor_package_4")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(false)
                    .SetBadgeType(ItemBundleBadgeType.None)
                    .SetAfterPurchaseParty(true)
                    .SetHyperPowerDisabled(false)
                    .SetStickerPackReward("Super", 8, "MIN 2 OF", StickerRarityType.Star_3)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/B+test/PS_PIC_Gems_S+1.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .SetProtectionTime(150)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_5")
                    .AddPremium(2400)
                    .SetPrice(25)
                    .SetFormattedPrice("$24.99")
                    .SetVendorPackageId("vendor_package_5")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(false)
                    .SetBadgeType(ItemBundleBadgeType.Hot)
                    .SetAfterPurchaseParty(true)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/B+test/PS_PIC_Gems_M+1.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .SetProtectionTime(120)
                    .SetHyperPowerDisabled(false)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_6")
                    .AddPremium(5500)
                    .SetPrice(50)
                    .SetFormattedPrice("$49.99")
                    .SetVendorPackageId("vendor_package_6")
                    .SetAfterPurchaseParty(true)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/B+test/PS_PIC_Gems_L+1.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .SetProtectionTime(60)
                    .SetHyperPowerDisabled(true)
                    .Build(),

                ItemsBundleBuilder.CreateItemsBundle("package_7")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_XS_1.png")
                    .AddEnergy(42, true, 10)
                    .SetPrice(2)
                    .SetFormattedPrice("$1.99")
                    .SetVendorPackageId("vendor_package_7")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetDiscountBadgeState(true)
                    .SetSaleAmountBonusPercent(25)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .SetProtectionTime(30)
                    .SetHyperPowerDisabled(false)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_8")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_S+1.png")
                    .AddEnergy(150, true, 30)
                    .AddPremium(70, true, 30)
                    .SetPrice(5)
                    .SetFormattedPrice("$4.99")
                    .SetSaleAmountBonusPercent(60)
                    .SetIsOnSale(true)
                    .SetStickerPackReward("GreenPackStyle")
                    .SetHyperPowerDisabled(false)
                    .SetPackEndTimeStamp(DateTime.UtcNow + TimeSpan.FromMinutes(1.5f))
                    .SetVendorPackageId("vendor_package_8")
                    .SetDiscountBadgeState(true)
                    .SetDiscountPercentage(20)
                    .SetAfterPurchaseParty(true)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_9")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_M+1.png")
                    .AddEnergy(275)
                    .AddPremium(160)
                    .SetPrice(10)
                    .SetFormattedPrice("$9.99")
                    .SetVendorPackageId("vendor_package_9")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetAfterPurchaseParty(true)
                    .SetHyperPowerDisabled(false)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .SetProtectionTime(120)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_10")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_L+1.png")
                    .AddEnergy(660, true, 10)
                    .AddPremium(336, true, 5)
                    .SetPrice(20)
                    .SetFormattedPrice("$19.99")
                    .SetVendorPackageId("vendor_package_10")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetBadgeType(ItemBundleBadgeType.BestSeller)
                    .SetIsOnSale(true)
                    .SetDiscountBadgeState(true)
                    .SetDiscountPercentage(20)
                    .SetAfterPurchaseParty(true)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .SetProtectionTime(150)
                    .SetHyperPowerDisabled(false)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_11")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_XL+1.png")
                    .AddEnergy(2040, true, 100)
                    .AddPremium(650)
                    .SetPrice(50)
                    .SetFormattedPrice("$49.99")
                    .SetVendorPackageId("vendor_package_11")
                    .SetIsOnSale(true)
                    .SetDiscountBadgeState(true)
                    .SetDiscountPercentage(20)
                    .SetHyperPowerDisabled(true)
                    .SetPreSaleFormattedPrice("$69.99")
                    .SetStickerPackReward("Nice", 8, "MIN 1 OF", StickerRarityType.Star_2)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .SetProtectionTime(60)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_12")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_XXL+1.png")
                    .AddEnergy(5280, true, 200)
                    .AddPremium(2100, true, 50)
                    .SetPrice(100)
                    .SetFormattedPrice("$99.99")
                    .SetVendorPackageId("vendor_package_12")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(true)
                    .SetDiscountBadgeState(true)
                    .SetDiscountPercentage(20)
                    .SetAfterPurchaseParty(false)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .SetProtectionTime(120)
                    .Build()
            };
        }

        /// <summary>
        /// Builds the test C catalogue with the same id layout as test B, so ids "1" to "3",
        /// "package_4" to "package_6" and "package_7" to "package_12" land in the same sections in
        /// both tests and the two can be compared entry by entry.
        /// </summary>
        private static List<ItemsBundle> GetBundleTestCShopItems()
        {
            // Unlike test B, every amount here uses the one-argument AddEnergy and AddPremium
            // overloads and no pack end time is set. Energy bundle "1" passes "NOT_EXISTING_ID" as
            // its sticker pack reward, and "package_5" grants "GreenPackStyle". "package_12" sets
            // its sale, badge and discount fields to off, None and 0, which leaves no flag
            // switched on for it.
            return new List<ItemsBundle>
            {
                //Dice
                ItemsBundleBuilder.CreateItemsBundle("1")
                    .AddEnergy(15)
                    .SetPrice(100)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Dice_S+1.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .SetStickerPackReward("NOT_EXISTING_ID")
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("2")
                    .AddEnergy(25)
                    .SetPrice(150)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Dice_M+1.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("3")
                    .AddEnergy(40)
                    .SetPrice(200)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Dice_L+1.png")
                    .SetStoreSection(StoreSectionType.RollPackagesSection)
                    .SetHyperPowerDisabled(true)
                    .Build(),

                ItemsBundleBuilder.CreateItemsBundle("package_4")
                    .AddPremium(400)
                    .SetPrice(5)
                    .SetFormattedPrice("$4.99")
                    .SetVendorPackageId("vendor_package_4")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(false)
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Gems_S+1.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .SetProtectionTime(120)
                    .SetHyperPowerDisabled(true)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_5")
                    .AddPremium(2400)
                    .SetPrice(25)
                    .SetFormattedPrice("$24.99")
                    .SetVendorPackageId("vendor_package_5")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(false)
                    .SetBadgeType(ItemBundleBadgeType.Hot)
                    .SetAfterPurchaseParty(true)
                    .SetStickerPackReward("GreenPackStyle")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Gems_M+1.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .SetProtectionTime(150)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_6")
                    .AddPremium(5500)
                    .SetPrice(50)
                    .SetFormattedPrice("$49.99")
                    .SetVendorPackageId("vendor_package_6")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Gems_L+1.png")
                    .SetStoreSection(StoreSectionType.GemPackagesSection)
                    .SetProtectionTime(60)
                    .Build(),

                ItemsBundleBuilder.CreateItemsBundle("package_7")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_XS_1.png")
                    .AddEnergy(40)
                    .SetPrice(2)
                    .SetFormattedPrice("$1.99")
                    .SetVendorPackageId("vendor_package_7")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .SetProtectionTime(30)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_8")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_S+1.png")
                    .AddPremium(60)
                    .AddEnergy(110)
                    .SetPrice(5)
                    .SetFormattedPrice("$4.99")
                    .SetVendorPackageId("vendor_package_8")
                    .SetAfterPurchaseParty(true)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .SetProtectionTime(120)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_9")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_M+1.png")
                    .AddEnergy(275)
                    .AddPremium(160)
                    .SetPrice(10)
                    .SetFormattedPrice("$9.99")
                    .SetVendorPackageId("vendor_package_9")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .SetProtectionTime(150)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_10")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_L+1.png")
                    .AddEnergy(650)
                    .AddPremium(275)
                    .SetPrice(20)
                    .SetFormattedPrice("$19.99")
                    .SetVendorPackageId("vendor_package_10")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(false)
                    .SetBadgeType(ItemBundleBadgeType.None)
                    .SetAfterPurchaseParty(false)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .SetProtectionTime(60)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_11")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_XL+1.png")
                    .AddEnergy(1750)
                    .AddPremium(650)
                    .SetPrice(50)
                    .SetFormattedPrice("$49.99")
                    .SetVendorPackageId("vendor_package_11")
                    .SetAfterPurchaseParty(false)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .SetProtectionTime(30)
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle("package_12")
                    .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_XXL+1.png")
                    .AddEnergy(3800)
                    .AddPremium(1400)
                    .SetPrice(100)
                    .SetFormattedPrice("$99.99")
                    .SetVendorPackageId("vendor_package_12")
                    .SetVendorPackagePreSaleId("vendor_package_sale")
                    .SetIsOnSale(false)
                    .SetBadgeType(ItemBundleBadgeType.None)
                    .SetDiscountBadgeState(false)
                    .SetDiscountPercentage(0)
                    .SetAfterPurchaseParty(false)
                    .SetStoreSection(StoreSectionType.BundlePackagesSection)
                    .SetProtectionTime(120)
                    .Build()
            };
        }

        /// <summary>
        /// Energy-only one-click offer with id "one_click_rolls", granting 6000 energy. It sets a
        /// formatted price but never calls SetPrice, so the numeric price stays whatever
        /// ItemsBundleBuilder gives by default.
        /// </summary>
        private static ItemsBundle GetOneClickBuyRollsOffer()
        {
            // The verbatim string prefix has no effect here because the id contains no escape
            // characters.
            return ItemsBundleBuilder.CreateItemsBundle(@"one_click_rolls")
                .AddEnergy(6000)
                .SetFormattedPrice("$1.90")
                .SetVendorPackageId("one_click_package")
                .SetAfterPurchaseParty(true)
                .SetProtectionTime(150)
                .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Dice_M+1.png")
                .Build();
        }

        /// <summary>
        /// Premium-only one-click offer, reached only by the BundlesTestB case of
        /// GetMockOneClickBuyGemsItem. It grants 5500 premium with the "Super" sticker pack and a
        /// pack end time one minute after the call.
        /// </summary>
        private static ItemsBundle GetOneClickBuyGemsOffer()
        {
            // Shares the vendor package id "one_click_package" with the rolls and bundle one-click
            // offers, so all three resolve to the same vendor package and differ only by bundle id
            // and contents.
            return ItemsBundleBuilder.CreateItemsBundle(@"one_click_gem")
                .AddPremium(5500)
                .SetFormattedPrice("$1.90")
                .SetVendorPackageId("one_click_package")
                .SetProtectionTime(210)
                .SetStickerPackReward("Super")
                .SetPackEndTimeStamp(DateTime.UtcNow + TimeSpan.FromMinutes(1))
                .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Dice_M+1.png")
                .Build();
        }

        /// <summary>
        /// Mixed one-click offer with id "one_click_bundle": 10000 energy and 999 premium, a
        /// protection time of 120 and a "Super" sticker pack reward built with the four-argument
        /// overload (9, "MIN 3 OF", Star_5). It fills the rolls slot for both test setups and the
        /// gems slot for every setup except BundlesTestB.
        /// </summary>
        private static ItemsBundle GetOneClickBuyBundleOffer()
        {
            // SetAfterPurchaseParty(true) appears twice in this chain; both calls pass the same
            // value, so removing either one leaves the built bundle unchanged.
            return ItemsBundleBuilder.CreateItemsBundle(@"one_click_bundle")
                .AddEnergy(10000)
                .AddPremium(999)
                .SetFormattedPrice("$1.90")
                .SetVendorPackageId("one_click_package")
                .SetAfterPurchaseParty(true)
                .SetProtectionTime(120)
                .SetStickerPackReward("Super", 9, "MIN 3 OF", StickerRarityType.Star_5)
                .SetAfterPurchaseParty(true)
                .SetBundleImageUrl("https://cdn.shop-assets.example/ShopBundles/C+test/PS_PIC_Dice_M+1.png")
                .Build();
        }

        /// <summary>
        /// Builds three juice bundles whose array positions 0, 1 and 2 are the PackageIndex values
        /// used by GetOneClickBuyJuiceRangeMap. Reordering or inserting entries here changes which
        /// bundle each balance range selects.
        /// </summary>
        private static ItemsBundle[] GetOneClickBuyJuiceOffers()
        {
            // Each formatted price is the numeric price written as plain text (100, 150, 200),
            // with no currency symbol, unlike the vendor bundles elsewhere in this class.
            List<ItemsBundle> juiceOffers = new List<ItemsBundle>
            {
                ItemsBundleBuilder.CreateItemsBundle(@"one_click_juice_low")
                    .AddJuice(15)
                    .SetPrice(100)
                    .SetFormattedPrice(@"100")
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle(@"one_click_juice_mid")
                    .AddJuice(25)
                    .SetPrice(150)
                    .SetFormattedPrice(@"150")
                    .Build(),
                ItemsBundleBuilder.CreateItemsBundle(@"one_click_juice_high")
                    .AddJuice(40)
                    .SetPrice(200)
                    .SetFormattedPrice(@"200")
                    .Build()
            };
            // ToArray copies the list into a new array of length 3, which matches the
            // PremiumShopData field type; the temporary list is then discarded.
            return juiceOffers.ToArray();
        }

        /// <summary>
        /// Builds the balance table that links a balance to a juice offer by index. Worked example:
        /// a balance of 12000 lies only in the second range (10000 to 15000), whose PackageIndex 1
        /// points at "one_click_juice_mid", giving 25 juice for a price of 150.
        /// </summary>
        private static RangeMap[] GetOneClickBuyJuiceRangeMap()
        {
            // Ranges run in ascending order and touch end to end: 10000 and 15000 each appear as
            // the end of one range and the start of the next. Whether a boundary belongs to the
            // lower or the upper range is decided by the code that reads the table. Balances below
            // 5000 or above 25000 fall in no range.
            List<RangeMap> rangeMaps = new List<RangeMap>
            {
                new RangeMap
                {
                    // StartBalance 5000 is the lowest balance the table covers; this first range
                    // maps to PackageIndex 0, the 15-juice offer priced at 100.
                    StartBalance = 5000,
                    EndBalance = 10000,
                    PackageIndex = 0
                },
                new RangeMap
                {
                    StartBalance = 10000,
                    EndBalance = 15000,
                    PackageIndex = 1
                },
                new RangeMap
                {
                    StartBalance = 15000,
                    EndBalance = 25000,
                    PackageIndex = 2
                }
            };
            // Returns three entries, one per juice offer, so every PackageIndex from 0 to 2 is a
            // valid position in the array from GetOneClickBuyJuiceOffers.
            return rangeMaps.ToArray();
        }
    }
}
