/*
 * Where a purchase was made: the store, a popup or a promotion.
 */
namespace BoardKings.GUI.Shop
{
    public enum PurchaseItemSourceType
    {
        Store,
        Popup,
        Promotion
    }
}
