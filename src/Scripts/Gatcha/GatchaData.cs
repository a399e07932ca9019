/*
 * Gatcha box entry that adds a purchase item type and an amount to BaseGatchaData.
 */
using BoardKings.Economy;

namespace BoardKings.Gatcha
{
    public class GatchaData : BaseGatchaData
    {
        public GatchaData()
        {
        }

        public int Amount { get; set; }

        public PurchaseItemType ItemType { get; set; }
    }
}
