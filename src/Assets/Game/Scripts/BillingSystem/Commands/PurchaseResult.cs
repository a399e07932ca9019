/*
 * Holds a purchase outcome: resource totals afterwards and the resources the purchase added.
 */
using BoardKings.Economy;

namespace BoardKings.Billing
{
    public class PurchaseResult
    {
        public BKResource UpdatedCurrentResources
        {
            get;
            set;
        }
        public BKResource AddedResources
        {
            get;
            set;
        }
    }
}
