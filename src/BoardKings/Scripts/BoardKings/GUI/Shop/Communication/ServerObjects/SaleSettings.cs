/*
 * Sale window and display flags, in a server-provided object for the shop's sale.
 */
namespace BoardKings.GUI.Shop.Communication.ServerObjects
{
    public class SaleSettings
    {
        public long? SaleStartTime { get; set; }

        public long? SaleEndTime { get; set; }

        public bool ShowSaleTimer { get; set; }

        public bool SaleEnabled { get; set; }

        public string SaleID { get; set; }

    }
}
