/*
 * Perk offers for a level-up: each PerkData gives the perk type, an amount and item type, an
 * optional energy refill and a buy token, and UpgradePerkPopupData holds the list.
 */
using System.Collections.Generic;
using BoardKings.GUI.LevelUp;
using BoardKings.Economy;

namespace BoardKings.LevelUp.Communication
{
    [System.Serializable]
    public class PerkData : IPerkData
    {
        public string BuyToken { get; set; }
        public UpgradePerkType PerkType { get; set; }
        public long Amount { get; set; }
        public int? RefillEnergy { get; set; }
        public bool RefillEnergyToMax { get; set; }

        public PurchaseItemType ItemType { get; set; }
    }

    [System.Serializable]
    public class UpgradePerkPopupData
    {
        public List<PerkData> Perks { get; set; }
    }
}
