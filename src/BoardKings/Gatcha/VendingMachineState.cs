/*
 * Holds a vending machine's boxes, its refresh countdown in ticks, its id and an optional
 * first-box price, with no logic or checks of its own.
 */
using System.Collections.Generic;
using BoardKings.Economy;

namespace BoardKings.Gatcha
{
    public class VendingMachineState
    {
        public List<BaseGatchaData> VendingMachineBoxes { get; set; }
        public long TicksToNextVendingMachineRefresh { get; set; }
        public bool IsFirstBoxPriceAllowed { get; set; }
        public BKResource FirstBoxPrice { get; set; }
        public string VendingMachineId { get; set; }
    }
}
