/*
 * VM_Close analytics event summarising a vending machine visit. It records the machine id, the
 * opening source name, free and bought item counts, gems spent, the refresh timer and dice
 * unlocked, all copied from constructor arguments. The machine id is written to JSON as VMID.
 * DefaultValue attributes mark the values Json.NET treats as defaults, which matters only when the
 * serializer is set to skip them.
 */
using BoardKings.Gatcha;
using Newtonsoft.Json;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventVendingMachineClosed : BaseBKAnalyticsSessionEvent
    {
        #region Properties

        [DefaultValue(null), JsonProperty("VMID")]
        public string VendingMachineId { get; private set;}
        public string TriggeredBy { get; private set; }
        [DefaultValue(0)]
        public int TotalItemsFree { get; private set;}
        [DefaultValue(0)]
        public int TotalItemsBought { get; private set; }
        [DefaultValue(0)]
        public int PriceGems { get; private set; }
        [DefaultValue(0)]
        public int RefreshTimer { get; private set; }
        [DefaultValue(0)]
        public int DiceUnlocked { get; private set; }
        #endregion

        #region Constructor

        public BKAnalyticsEventVendingMachineClosed(string vendingMachineId, OpenVendingMachineSourceType triggeredBy, int totalItemsFree, int totalItemsBought, int priceGems, int refreshTimer, int diceUnlocked) : base("VM_Close")
        {
            this.VendingMachineId = vendingMachineId;
            this.TriggeredBy = triggeredBy.ToString();
            this.TotalItemsFree = totalItemsFree;
            this.TotalItemsBought = totalItemsBought;
            this.PriceGems = priceGems;
            this.RefreshTimer = refreshTimer;
            this.DiceUnlocked = diceUnlocked;
        }
        #endregion
    }
}
