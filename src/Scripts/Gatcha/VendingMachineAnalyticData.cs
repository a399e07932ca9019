/*
 * Mutable counters for vending machine analytics: free boxes, items bought, gems spent, dice
 * unlocked, and the refresh timer on open.
 */
namespace BoardKings.Gatcha
{
    public class VendingMachineAnalyticData
    {
        public VendingMachineAnalyticData()
        {
        }

        public int AmountOfFreeBox { get; set; }
        public int TotalItemsBought { get; set; }
        public int TotalPriceGems { get; set; }
        public int RefreshTimerOnOpen { get; set; }
        public int AmountOfDiceUnlocked { get; set; }

        /// <summary>
        /// Zeroes every counter except RefreshTimerOnOpen, which keeps its last value.
        /// </summary>
        public void Reset()
        {
            AmountOfFreeBox = 0;
            TotalItemsBought = 0;
            TotalPriceGems = 0;
            AmountOfDiceUnlocked = 0;
        }
    }
}
