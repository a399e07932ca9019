/*
 * Options for the inventory screen. By default the prize is shown and updated, with no slide and
 * no slide delay.
 */
namespace BoardKings.Inventory.Data
{
    public class InventoryScreenParameters
    {
        public InventoryScreenParameters()
        {
            this.ShowPrize = true;
            this.UpdatePrizeData = true;
            this.SlidePrizeUI = false;
            this.SlideDelay = null;
        }

        public bool ShowPrize { get; set; }

        public bool UpdatePrizeData { get; set; }

        public bool SlidePrizeUI { get; set; }

        public float? SlideDelay { get; set; }
    }
}
