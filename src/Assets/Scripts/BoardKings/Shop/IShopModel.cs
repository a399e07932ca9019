using RSG;

namespace BoardKings.Shop
{
	public interface IShopModel
	{
		System.Collections.Generic.IEnumerable<ItemsBundle> ShopItems { get; }

		System.Collections.Generic.IEnumerable<ItemsBundle> AllPurchasableItems { get; }

		IPromise BillingInitializationPromise { get; }
	}
}
