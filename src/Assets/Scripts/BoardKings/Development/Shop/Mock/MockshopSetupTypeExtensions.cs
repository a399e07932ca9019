/*
 * Builds hard-coded premium shop data, with one variant for each MockShopSetupType value.
 * ToMockShopData is the only public entry point. It switches on the setup type to pick an item
 * list and a one-click offer, then adds a special offer that is the same for every type except its
 * timer. Item lists and one-click offers are assembled with the fluent ItemsBundleBuilder, while
 * the special offer is filled in directly with object initializers. Nothing is cached or shared
 * between calls: each call builds new objects, and the special offer deadline is computed from the
 * current timestamp at that moment.
 */
using System;
using System.Collections.Generic;

using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Timing;

namespace BoardKings.Shop.Mock
{
	/// <summary>
	/// Static extension class on MockShopSetupType. The helpers that take the enum are also
	/// declared as extensions, but because they are private they can only be called from inside
	/// this class.
	/// </summary>
	public static class MockshopSetupTypeExtensions
	{
		/// <summary>
		/// Combines three parts into one PremiumShopData. The setup type drives ShopItems and
		/// OneClickBuyRollsOffer only; SpecialOfferData ignores it. For example, BundlesTestB gives
		/// the twelve-entry B list and the energy-plus-premium one-click offer. Two calls give two
		/// independent results whose special offer timers can differ by the time elapsed between
		/// them.
		/// </summary>
		public static PremiumShopData ToMockShopData(this MockShopSetupType mockShopSetupType)
		{
			return new PremiumShopData
			{
				ShopItems = GetMockShopItems(mockShopSetupType),
				SpecialOfferData = GetSpecialOfferData(),
				OneClickBuyRollsOffer = GetMockOneClickBuyRollsItem(mockShopSetupType)
			};
		}

		/// <summary>
		/// Despite its name, this returns either the rolls-only offer or the energy-and-premium
		/// bundle offer, depending on the setup type.
		/// </summary>
		private static ItemsBundle GetMockOneClickBuyRollsItem(this MockShopSetupType mockShopSetupType)
		{
			// DefaultOdd and the default branch both return the rolls-only offer, so only
			// BundlesTestB and BundlesTestC change the result. A newly added setup type gets the
			// rolls offer unless a case is added here.
			switch(mockShopSetupType)
			{
				case MockShopSetupType.DefaultOdd:
					return GetOneClickBuyRollsOffer();
				// The stacked labels make B and C share one case body, so both get the same
				// energy-and-premium offer.
				case MockShopSetupType.BundlesTestB:
				case MockShopSetupType.BundlesTestC:
					return GetOneClickBuyBundleOffer();
				default:
					return GetOneClickBuyRollsOffer();
			}
		}

		private static List<ItemsBundle> GetMockShopItems(this MockShopSetupType mockShopSetupType)
		{
			// Each named setup type has its own list. Any other value falls through to the
			// twelve-entry default list.
			switch(mockShopSetupType)
			{
				case MockShopSetupType.DefaultOdd:
					return GetDefaultOddShopItems();
				case MockShopSetupType.BundlesTestB:
					return GetBundleTestBShopItems();
				case MockShopSetupType.BundlesTestC:
					return GetBundleTestCShopItems();
				default:
					return GetDefaultShopItems();
			}
		}

		/// <summary>
		/// Twelve bundles in three sections. Ids "1" to "3" are roll packs giving energy 10/30/65
		/// for price 50/125/250. Ids "4" to "6" are coin packs built with AddKeys, giving
		/// 2000/8000/15000 for 87/160/220. Ids "package_7" to "package_12" are gem packs built with
		/// AddPremium. Only the gem packs set a formatted price string and a vendor package id, and
		/// package_9 and package_12 omit the pre-sale id. SetPrice and SetFormattedPrice are set
		/// separately (for example price 1 beside "$0.90"), so editing one does not change the
		/// other.
		/// </summary>
		private static List<ItemsBundle> GetDefaultShopItems()
		{
			return new List<ItemsBundle>
			{
				ItemsBundleBuilder.CreateItemsBundle("1")
					.AddEnergy(10)
					.SetPrice(50)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_S.png")
					.SetStoreSection(StoreSectionType.RollPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("2")
					.AddEnergy(30)
					.SetPrice(125)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_M.png")
					.SetStoreSection(StoreSectionType.RollPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("3")
					.AddEnergy(65)
					.SetPrice(250)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_L.png")
					.SetStoreSection(StoreSectionType.RollPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("4")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Coins_S.png")
					.AddKeys(2000)
					.SetPrice(87)
					.SetStoreSection(StoreSectionType.CoinPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("5")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Coins_M.png")
					.AddKeys(8000)
					.SetPrice(160)
					.SetIsOnSale(true)
					.SetBadgeType(ItemBundleBadgeType.Hot)
					.SetStoreSection(StoreSectionType.CoinPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("6")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Coins_L.png")
					.AddKeys(15000)
					.SetPrice(220)
					.SetStoreSection(StoreSectionType.CoinPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_7")
					.AddPremium(100)
					.SetPrice(1)
					.SetFormattedPrice("$0.90")
					.SetVendorPackageId("vendor_package_7")
					.SetVendorPackagePreSaleId("vendor_package_sale")
					.SetIsOnSale(true)
					.SetBadgeType(ItemBundleBadgeType.BestSeller)
					.SetAfterPurchaseParty(true)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XS.png")
					.SetStoreSection(StoreSectionType.GemPackagesSection)
					.SetProtectionTime(120)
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
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_S.png")
					.SetStoreSection(StoreSectionType.GemPackagesSection)
					.SetProtectionTime(150)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_9")
					.AddPremium(500)
					.SetPrice(3)
					.SetFormattedPrice("$2.90")
					.SetVendorPackageId("vendor_package_9")
					.SetAfterPurchaseParty(true)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_M.png")
					.SetStoreSection(StoreSectionType.GemPackagesSection)
					.SetProtectionTime(30)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_10")
					.AddPremium(1000)
					.SetPrice(4)
					.SetFormattedPrice("$3.90")
					.SetVendorPackageId("vendor_package_10")
					.SetVendorPackagePreSaleId("vendor_package_sale")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_L.png")
					.SetIsOnSale(true)
					.SetSaleAmountBonus(50)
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
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XL.png")
					.SetIsOnSale(true)
					.SetBadgeType(ItemBundleBadgeType.Hot)
					.SetDiscountBadgeState(true)
					.SetDiscountPercentage(40)
					.SetAfterPurchaseParty(true)
					.SetProtectionTime(120)
					.SetStoreSection(StoreSectionType.GemPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_12")
					.AddPremium(10000)
					.SetPrice(60)
					.SetFormattedPrice("$59.90")
					.SetVendorPackageId("vendor_package_12")
					.SetIsOnSale(true)
					.SetDiscountBadgeState(true)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XXL.png")
					.SetProtectionTime(150)
					.SetDiscountPercentage(20)
					.SetAfterPurchaseParty(true)
					.SetStoreSection(StoreSectionType.GemPackagesSection)
					.Build()
			};
		}

		/// <summary>
		/// Shorter variant with eight bundles: two roll packs, one coin pack and five gem packs.
		/// Ids are renumbered, so id "3" here is the 2000-key coin pack, while in the default list
		/// it is the 65-energy roll pack. Likewise, package_4 here has the same contents as
		/// package_7 there, but not the same id or vendor id. Code keyed by id must not assume the
		/// same content across setup types.
		/// </summary>
		private static List<ItemsBundle> GetDefaultOddShopItems()
		{
			return new List<ItemsBundle>
			{
				ItemsBundleBuilder.CreateItemsBundle("1")
					.AddEnergy(10)
					.SetPrice(50)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_S.png")
					.SetStoreSection(StoreSectionType.RollPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("2")
					.AddEnergy(30)
					.SetPrice(125)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Dice_M.png")
					.SetStoreSection(StoreSectionType.RollPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("3")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Coins_S.png")
					.AddKeys(2000)
					.SetPrice(87)
					.SetStoreSection(StoreSectionType.CoinPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_4")
					.AddPremium(100)
					.SetPrice(1)
					.SetFormattedPrice("$0.90")
					.SetVendorPackageId("vendor_package_4")
					.SetVendorPackagePreSaleId("vendor_package_sale")
					.SetIsOnSale(true)
					.SetBadgeType(ItemBundleBadgeType.BestSeller)
					.SetAfterPurchaseParty(true)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XS.png")
					.SetProtectionTime(120)
					.SetStoreSection(StoreSectionType.GemPackagesSection)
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
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_S.png")
					.SetProtectionTime(30)
					.SetStoreSection(StoreSectionType.GemPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_6")
					.AddPremium(500)
					.SetPrice(3)
					.SetFormattedPrice("$2.90")
					.SetVendorPackageId("vendor_package_6")
					.SetAfterPurchaseParty(true)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_M.png")
					.SetProtectionTime(60)
					.SetStoreSection(StoreSectionType.GemPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_7")
					.AddPremium(1000)
					.SetPrice(4)
					.SetFormattedPrice("$3.90")
					.SetVendorPackageId("vendor_package_7")
					.SetVendorPackagePreSaleId("vendor_package_sale")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_L.png")
					.SetIsOnSale(true)
					.SetSaleAmountBonus(50)
					.SetBadgeType(ItemBundleBadgeType.BestValue)
					.SetProtectionTime(120)
					.SetStoreSection(StoreSectionType.GemPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_8")
					.AddPremium(5000)
					.SetPrice(30)
					.SetFormattedPrice("$29.90")
					.SetVendorPackageId("vendor_package_8")
					.SetVendorPackagePreSaleId("vendor_package_sale")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/Corrent+Shop/PS_PIC_Gems_XL.png")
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

		/// <summary>
		/// Twelve bundles: three roll packs (15/25/40 energy for 100/150/200), three gem packs, and
		/// six packs in BundlePackagesSection that carry energy, premium or both. Several AddEnergy
		/// and AddPremium calls pass a second argument of true, and package_11 mixes a flagged
		/// energy amount with an unflagged premium amount. Unlike its neighbours, package_8 makes
		/// no SetProtectionTime call and sets no pre-sale id. Some entries set false or None
		/// explicitly.
		/// </summary>
		private static List<ItemsBundle> GetBundleTestBShopItems()
		{
			return new List<ItemsBundle>
			{
				ItemsBundleBuilder.CreateItemsBundle("1")
					.AddEnergy(15)
					.SetPrice(100)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/B+test/PS_PIC_Dice_S+1.png")
					.SetStoreSection(StoreSectionType.RollPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("2")
					.AddEnergy(25)
					.SetPrice(150)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/B+test/PS_PIC_Dice_M+1.png")
					.SetStoreSection(StoreSectionType.RollPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("3")
					.AddEnergy(40)
					.SetPrice(200)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/B+test/PS_PIC_Dice_L+1.png")
					.SetStoreSection(StoreSectionType.RollPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_4")
					.AddPremium(400)
					.SetPrice(5)
					.SetFormattedPrice("$4.99")
					.SetVendorPackageId("vendor_package_4")
					.SetVendorPackagePreSaleId("vendor_package_sale")
					.SetIsOnSale(false)
					.SetBadgeType(ItemBundleBadgeType.None)
					.SetAfterPurchaseParty(false)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/B+test/PS_PIC_Gems_S+1.png")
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
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/B+test/PS_PIC_Gems_M+1.png")
					.SetStoreSection(StoreSectionType.GemPackagesSection)
					.SetProtectionTime(120)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_6")
					.AddPremium(5500)
					.SetPrice(50)
					.SetFormattedPrice("$49.99")
					.SetVendorPackageId("vendor_package_6")
					.SetAfterPurchaseParty(false)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/B+test/PS_PIC_Gems_L+1.png")
					.SetStoreSection(StoreSectionType.GemPackagesSection)
					.SetProtectionTime(60)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_7")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_XS_1.png")
					.AddEnergy(42, true)
					.SetPrice(2)
					.SetFormattedPrice("$1.99")
					.SetVendorPackageId("vendor_package_7")
					.SetVendorPackagePreSaleId("vendor_package_sale")
					.SetBadgeType(ItemBundleBadgeType.BestValue)
					.SetIsOnSale(true)
					.SetDiscountBadgeState(true)
					.SetDiscountPercentage(20)
					.SetStoreSection(StoreSectionType.BundlePackagesSection)
					.SetProtectionTime(30)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_8")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_S+1.png")
					.AddEnergy(150, true)
					.AddPremium(70, true)
					.SetPrice(5)
					.SetFormattedPrice("$4.99")
					.SetSaleAmountBonus(60)
					.SetIsOnSale(true)
					.SetVendorPackageId("vendor_package_8")
					.SetDiscountBadgeState(true)
					.SetDiscountPercentage(20)
					.SetAfterPurchaseParty(true)
					.SetStoreSection(StoreSectionType.BundlePackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_9")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_M+1.png")
					.AddEnergy(275)
					.AddPremium(160)
					.SetPrice(10)
					.SetFormattedPrice("$9.99")
					.SetVendorPackageId("vendor_package_9")
					.SetVendorPackagePreSaleId("vendor_package_sale")
					.SetAfterPurchaseParty(true)
					.SetStoreSection(StoreSectionType.BundlePackagesSection)
					.SetProtectionTime(120)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_10")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_L+1.png")
					.AddEnergy(660, true)
					.AddPremium(336, true)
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
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_11")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_XL+1.png")
					.AddEnergy(2040, true).AddPremium(650)
					.SetPrice(50)
					.SetFormattedPrice("$49.99")
					.SetVendorPackageId("vendor_package_11")
					.SetIsOnSale(true)
					.SetDiscountBadgeState(true)
					.SetDiscountPercentage(20)
					.SetStoreSection(StoreSectionType.BundlePackagesSection)
					.SetProtectionTime(60)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_12")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/B+test/PS_PIC_Rolls_n_gems_XXL+1.png")
					.AddEnergy(5280, true)
					.AddPremium(2100, true)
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
		/// Uses the same ids, section layout, roll packs and gem amounts as the B list. Every
		/// AddEnergy and AddPremium call here uses the one-argument form, and no entry is marked on
		/// sale or given a non-zero discount. Bundle contents differ from B: package_10 here is 650
		/// energy and 275 premium, where B has 660 and 336. Protection times also differ per entry,
		/// so copy values entry by entry rather than by position.
		/// </summary>
		private static List<ItemsBundle> GetBundleTestCShopItems()
		{
			return new List<ItemsBundle>
			{
				ItemsBundleBuilder.CreateItemsBundle("1")
					.AddEnergy(15)
					.SetPrice(100)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Dice_S+1.png")
					.SetStoreSection(StoreSectionType.RollPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("2")
					.AddEnergy(25)
					.SetPrice(150)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Dice_M+1.png")
					.SetStoreSection(StoreSectionType.RollPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("3")
					.AddEnergy(40)
					.SetPrice(200)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Dice_L+1.png")
					.SetStoreSection(StoreSectionType.RollPackagesSection)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_4")
					.AddPremium(400)
					.SetPrice(5)
					.SetFormattedPrice("$4.99")
					.SetVendorPackageId("vendor_package_4")
					.SetVendorPackagePreSaleId("vendor_package_sale")
					.SetIsOnSale(false)
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Gems_S+1.png")
					.SetStoreSection(StoreSectionType.GemPackagesSection)
					.SetProtectionTime(120)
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
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Gems_M+1.png")
					.SetStoreSection(StoreSectionType.GemPackagesSection)
					.SetProtectionTime(150)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_6")
					.AddPremium(5500)
					.SetPrice(50)
					.SetFormattedPrice("$49.99")
					.SetVendorPackageId("vendor_package_6")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Gems_L+1.png")
					.SetStoreSection(StoreSectionType.GemPackagesSection)
					.SetProtectionTime(60)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_7")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_XS_1.png")
					.AddEnergy(40)
					.SetPrice(2)
					.SetFormattedPrice("$1.99")
					.SetVendorPackageId("vendor_package_7")
					.SetVendorPackagePreSaleId("vendor_package_sale")
					.SetStoreSection(StoreSectionType.BundlePackagesSection)
					.SetProtectionTime(30)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_8")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_S+1.png")
					.AddPremium(60).AddEnergy(110)
					.SetPrice(5)
					.SetFormattedPrice("$4.99")
					.SetVendorPackageId("vendor_package_8")
					.SetAfterPurchaseParty(true)
					.SetStoreSection(StoreSectionType.BundlePackagesSection)
					.SetProtectionTime(120)
					.Build(),
				ItemsBundleBuilder.CreateItemsBundle("package_9")
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_M+1.png")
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
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_L+1.png")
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
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_XL+1.png")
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
					.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Rolls_n_gems_XXL+1.png")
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
		/// Rolls-only one-click offer: 6000 energy with a formatted price but no SetPrice or
		/// SetStoreSection call, so those fields keep whatever the builder starts with. It shares
		/// the id "one_click", the vendor id and the image with the bundle offer below. Code that
		/// tells the two apart must look at the contents or the protection time (150 here, 120
		/// there).
		/// </summary>
		private static ItemsBundle GetOneClickBuyRollsOffer()
		{
			return ItemsBundleBuilder.CreateItemsBundle("one_click")
				.AddEnergy(6000)
				.SetFormattedPrice("$1.90")
				.SetVendorPackageId("one_click_package")
				.SetAfterPurchaseParty(true)
				.SetProtectionTime(150)
				.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Dice_M+1.png")
				.Build();
		}

		/// <summary>
		/// Bundle variant of the one-click offer, used for BundlesTestB and BundlesTestC. It gives
		/// 10000 energy plus 999 premium at the same formatted price, and like the rolls offer it
		/// makes no SetPrice or store section call.
		/// </summary>
		private static ItemsBundle GetOneClickBuyBundleOffer()
		{
			return ItemsBundleBuilder.CreateItemsBundle("one_click")
				.AddEnergy(10000)
				.AddPremium(999)
				.SetFormattedPrice("$1.90")
				.SetVendorPackageId("one_click_package")
				.SetAfterPurchaseParty(true)
				.SetProtectionTime(120)
				.SetBundleImageUrl("https://assets-qa.example/ShopBundles/C+test/PS_PIC_Dice_M+1.png")
				.Build();
		}

		/// <summary>
		/// Special offer shared by every setup type. Unlike the other bundles, it is filled in
		/// directly instead of through ItemsBundleBuilder, so any field not named in these
		/// initializers keeps its type's default.
		/// </summary>
		private static SpecialOfferData GetSpecialOfferData()
		{
			// SpecialOfferTimer is an absolute deadline in ticks: the current timestamp plus
			// TimeSpan.FromHours(24).Ticks, which is 24 × 3600 × 10,000,000 = 864,000,000,000
			// ticks. The sum is a 24-hour deadline only if the timestamp is also counted in
			// 100-nanosecond ticks. Because the timestamp is read on each call, the deadline moves
			// forward every time the data is rebuilt.
			return new SpecialOfferData
			{
				SpecialOfferShopImageURL = "http://www.studio-careers.example/images/banner4.jpg",
				SpecialOfferShowTimer = true,
				SpecialOfferTimer = GetCurrentServerTimestampInTicks() + TimeSpan.FromHours(24).Ticks,
				StoreBundle = new ItemsBundle
				{
					Items = new List<PurchasedItem>
					{
						new PurchasedItem
						{
							// The offer holds exactly one item, five of this type, at price 34,
							// whatever the setup type.
							ItemType = PurchaseItemType.Dice,
							Amount = 5
						}
					},
					Price = 34,
					VendorPackageID = "killme",
					JellyPackageID = "killme",
					PartyModeEnabled = true
				}
			};
		}

		/// <summary>
		/// Keeps the time source for the special offer in one place; it passes TimestampUtil's
		/// value through with no offset or conversion.
		/// </summary>
		private static long GetCurrentServerTimestampInTicks()
		{
			return TimestampUtil.GetCurrentTimestampInTicks();
		}
	}
}
