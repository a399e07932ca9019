/*
 * State of the vending machine, its slots, refresh time, unlock data and first-box price, filled
 * from the server either on landing or on login, plus buying, refreshing boxes and adding contents
 * to the inventory.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using RSG;

namespace BoardKings.Gatcha
{
    public interface IVendingMachineModel
    {
        bool IsGatchaFirstBoxState { get; }
        BKResource FirstBoxStatePrice { get; }
        bool IsGatchaUnlocked { get; set; }
        int BunniesToUnlockAmount { get; set; }
        List<BaseGatchaData> MachineSlots { get; set; }
        string VendingMachineId { get; }
        TimeSpan TimeToNextRefresh { get; }

        /// <summary>
        /// Both handlers take the same data: slots, ticks to the next refresh, first-box flag and
        /// price, and machine id.
        /// </summary>
        void HandleLandedOnMachine(List<BaseGatchaData> slots, long ticksToNextRefresh, bool useFirstBoxPrice, BKResource firstBoxPrice, string vendingMachineId);
        void HandleLoggedInOnMachine(List<BaseGatchaData> slots, long ticksToNextRefresh, bool useFirstBoxPrice, BKResource firstBoxPrice, string vendingMachineId);
        IPromise<GatchaContentsData> Buy(BaseGatchaData gatcha);
        IPromise RefreshBoxes();
        void AddContentsToInventory(GatchaContentsData contents, bool isInteractive);
        void HandleAddDiceAnalytics(int diceId, bool isInteractive, bool useDice);
    }
}
