/*
 * Kinds of purchasable item, numbered from one, so a default zero value names no member.
 */
namespace BoardKings.Economy
{
    public enum PurchaseItemType
    {
        Cash = 1,
        Keys = 2,
        Energy = 3,
        Avatar = 4,
        Dice = 5,
        Cop = 6,
        Premium = 7,
        Juice = 8,
    }
}
