/*
 * Badges a shop bundle can carry, with None as the default zero value.
 */
namespace BoardKings.GUI.Shop.Communication.ServerObjects
{
    public enum ItemBundleBadgeType
    {
        None,
        BestSeller,
        Hot,
        BestValue
    }
}
