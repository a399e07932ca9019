/*
 * Get_Box analytics event for taking a box from a vending machine. The box type, personalization
 * flag, theme, utility item and avatar data go to the shared avatar-data base. This class adds the
 * machine id (serialized as VMID), the item's grid position, the gem price and the refresh timer.
 */
using BoardKings.Economy;
using BoardKings.Gatcha;
using Newtonsoft.Json;
using System.ComponentModel;
using UnityEngine;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventVendingMachineGetBox : BaseBKAnalyticsAvatarData
    {
        #region Properties

        [JsonProperty("VMID"), DefaultValue(null)]
        public string VendingMachineId { get; private set; }
        public int ItemRow { get; private set; }
        public int ItemColumn { get; private set; }
        public int ItemDepth { get; private set; }
        public int PriceGems { get; private set; }
        public int RefreshTimer { get; private set; }
        #endregion

        #region Constructor

        public BKAnalyticsEventVendingMachineGetBox(string vendingMachineId, GatchaBoxType gatchaBoxType, bool isPersonalized,
                                                    string themeName, Vector3 itemLocation, int priceInGems, int refreshTimer,
                                                    PurchaseItemType itemUtilityType,  int itemUtilityAmount, BKAnalyticsAvatarData analyticsAvatarData) : 
                                                                                base("Get_Box", gatchaBoxType, isPersonalized, themeName, itemUtilityType, itemUtilityAmount, analyticsAvatarData)
        {
            this.VendingMachineId = vendingMachineId;
            // The Vector3 coordinates are truncated to int and made one-based. y becomes the row,
            // x the column and z the depth, so a location of (0, 2, 1) reports column 1, row 3 and
            // depth 2.
            this.ItemRow = (int)itemLocation.y + 1;
            this.ItemColumn = (int)itemLocation.x + 1;
            this.ItemDepth = (int)itemLocation.z + 1;
            this.PriceGems = priceInGems;
            this.RefreshTimer = refreshTimer;
        }
        #endregion
    }
}
