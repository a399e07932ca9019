/*
 * Plain record of a purchase: item type, byte subtype and int amount.
 */
namespace BoardKings.Economy 
{
    public class PurchasedItem
    {
        public byte SubType;

        public PurchaseItemType ItemType;

        public int Amount;
    }
}
