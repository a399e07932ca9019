/*
 * Shop state contract: bundles for display and purchase, billing and image readiness as IPromise,
 * which is RSG's type through the using directive. It also holds steal protection settings,
 * one-click offers, a special offer and a premium shop update.
 */
using RSG;

namespace BoardKings.Shop
{
	public interface IShopModel
	{
		System.Collections.Generic.IEnumerable<ItemsBundle> ShopItems { get; }

		System.Collections.Generic.IEnumerable<ItemsBundle> AllPurchasableItems { get; }

		IPromise BillingInitializationPromise { get; }

		bool IsBillingInitialized { get; }

		IPromise ShopImagesReadyPromise { get; set; }

		bool HasCoinsTypePackages { get; }

		bool ShouldShowStealProtection { get; }

		int DefaultStealProtectionTime { get; }

		ItemsBundle OneClickBuyRollsOffer { get; }

		ItemsBundle OneClickBuyGemsOffer { get; }

		ItemsBundle OneClickBuyJuiceOffer { get; }

		SpecialOfferData SpecialOffer { get; }

		void UpdatePremiumShop(PremiumShopData currentPremiumShop);
	}
}
