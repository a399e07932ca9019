/*
 * Server reply describing the vending machine's current state: its boxes, ticks until the next
 * refresh, its id, and a first-box price with a flag saying whether that price is allowed.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using System.Collections.Generic;

namespace BoardKings.Gatcha.Communication
{
    public class ServerResponseGatchaState : BaseServerResponse
    {
        public ServerResponseGatchaState()
        {
        }

        public List<BaseGatchaData> VendingMachineBoxes { get; set; }
        public long TicksToNextVendingMachineRefresh { get; set; }
        public bool IsFirstBoxPriceAllowed { get; set; }
        public string VendingMachineId { get; set; }
        public BKResource FirstBoxPrice { get; set; }
    }
}
