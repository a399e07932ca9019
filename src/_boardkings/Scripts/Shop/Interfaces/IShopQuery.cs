/*
 * Shop queries: whether bundle or coin packages exist, and predicates that classify an item bundle
 * by what it trades for gems or money.
 */
namespace BoardKings.Shop
{
    public interface IShopQuery
    {
        bool HasBundleTypePackages { get; }
        bool HasCoinsTypePackages { get; }

        bool IsCoinsForGemsPredicate(ItemsBundle itemBundle);
        bool IsRollsForGemsPredicate(ItemsBundle itemBundle);
        bool IsGemsForMoneyPredicate(ItemsBundle itemBundle);
        bool IsBundlesForMoneyPredicate(ItemsBundle itemBundle);
    }
}
