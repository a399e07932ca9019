/*
 * Keeps the client's view of one vending machine: its slots, its id, the one-time first-box price
 * and a local refresh deadline. Server data fills this state when the player lands on or logs in
 * at the machine, or when RefreshBoxes runs. Buy takes the price from the player before it asks
 * the server, applies the server's reply to the slots, and gives the price back if the request
 * fails. AddContentsToInventory adds the bought avatar or dice to the inventory and sends the
 * matching analytics events.
 */
using MideRel.Extensions;
using System;
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.Configuration;
using BoardKings.Inventory;
using BoardKings.Logs;
using BoardKings.LoginSettings;
using BoardKings.Player;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.Gatcha
{
    public class VendingMachineModel : IVendingMachineModel
    {
        private BoardKingsConfiguration _mainConfiguration;
        /// <summary>
        /// Local-clock deadline, set to DateTime.Now plus the server's remaining ticks rather than
        /// to a server timestamp.
        /// </summary>
        private DateTime _nextRefreshTime;

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IBKLoggingService BkLoggingService { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        private BoardKingsConfiguration MainConfiguration
        {
            // Loaded on first use and then cached. If GetConfiguration returns null, the next
            // access asks again.
            get { return _mainConfiguration ?? (_mainConfiguration = this.ConfigurationManager.GetConfiguration<BoardKingsConfiguration>()); }
        }

        public bool IsGatchaFirstBoxState { get; private set; }
        public BKResource FirstBoxStatePrice { get; private set; }

        public bool IsGatchaUnlocked { get; set; }
        public int BunniesToUnlockAmount { get; set; }

        public List<GatchaData> BoughtBoxes { get; private set; }

        public List<BaseGatchaData> MachineSlots { get; set; }
        public string VendingMachineId { get; private set; }

        /// <summary>
        /// Replaces all machine state with the landing data, exactly as HandleLoggedInOnMachine
        /// does. For example, ticksToNextRefresh of 36,000,000,000 (10^7 ticks per second) sets the
        /// deadline one hour from now.
        /// </summary>
        public void HandleLandedOnMachine(List<BaseGatchaData> slots, long ticksToNextRefresh, bool useFirstBoxPrice, BKResource firstBoxPrice, string vendingMachineId)
        {
            VendingMachineId = vendingMachineId;
            this.IsGatchaFirstBoxState = useFirstBoxPrice;
            this.FirstBoxStatePrice = firstBoxPrice;
            MachineSlots = slots;
            _nextRefreshTime = DateTime.Now.AddTicks(ticksToNextRefresh);
        }
        
        public void HandleLoggedInOnMachine(List<BaseGatchaData> slots, long ticksToNextRefresh, bool useFirstBoxPrice, BKResource firstBoxPrice, string vendingMachineId)
        {
            VendingMachineId = vendingMachineId;
            this.IsGatchaFirstBoxState = useFirstBoxPrice;
            this.FirstBoxStatePrice = firstBoxPrice;
            MachineSlots = slots;
            _nextRefreshTime = DateTime.Now.AddTicks(ticksToNextRefresh);
        }

        public IPromise<GatchaContentsData> Buy(BaseGatchaData gatcha)
        {
            if (gatcha == null)
            {
                return Promise<GatchaContentsData>.Rejected(new NullReferenceException("null gatcha passed to buy"));
            }

            BKResource finalPrice;
            // Saved so the Catch can restore the first-box state. The flag is cleared before the
            // request, so a second Buy made while this one is pending pays the normal box price.
            bool usedFirstBoxPrice = this.IsGatchaFirstBoxState;
            if (this.IsGatchaFirstBoxState)
            {
                finalPrice = this.FirstBoxStatePrice;
                this.IsGatchaFirstBoxState = false;
            }
            else
            {
                finalPrice = gatcha.Price;
            }

            // A zero price leaves resources alone. Otherwise the price is taken from the player
            // now, before the server answers, and is given back in the Catch if the request fails.
            if (!finalPrice.IsZero)
            {
                this.PlayerModel.ModifyResources(-finalPrice);
            }

            return GameServerMediatorService.RequestBuyGatcha(gatcha.BuyToken).Then(response =>
            {
                // A null id from the server keeps the current id.
                if (response.VendingMachineId != null)
                {
                    VendingMachineId = response.VendingMachineId;
                }
                // A non-empty box list from the server replaces every slot. Otherwise only the
                // bought slot is set to null, so the other slots keep their indices. If the box is
                // not in MachineSlots, IndexOf gives -1 and the assignment throws, which rejects
                // the promise into the Catch below.
                if (!response.VendingMachineBoxes.IsNullOrEmpty())
                {
                    MachineSlots = response.VendingMachineBoxes;
                }
                else
                {
                    var index = MachineSlots.IndexOf(gatcha);
                    MachineSlots[index] = null;
                }

                return new GatchaContentsData(gatcha, response.PurchasedBox.ItemType, response.Avatar, response.UnlockedDice, response.NewCopPosition, response.PurchasedBox.Amount);
            }).Catch(exception =>
            {
                // Gives back the deducted price, restores the first-box flag only if this purchase
                // used it, and rethrows so the caller's promise still ends rejected.
                BkLoggingService.Log("gatcha buy error " + exception, LogLevelType.Error);
                if (!finalPrice.IsZero)
                {
                    this.PlayerModel.ModifyResources(finalPrice);
                }
                if (usedFirstBoxPrice)
                {
                    this.IsGatchaFirstBoxState = true;
                }
                throw exception;
            });
        }

        public TimeSpan TimeToNextRefresh
        {
            // Turns negative once the deadline has passed, and it tracks changes to the local
            // clock.
            get { return _nextRefreshTime.Subtract(DateTime.Now); }
        }

        public IPromise RefreshBoxes()
        {
            // Overwrites every field with the server snapshot. Unlike Buy, a null machine id or
            // box list from the server replaces the current value here.
            return GameServerMediatorService.RequestGatchaState()
                .Then(
                    response =>
                    {
                        _nextRefreshTime = DateTime.Now.AddTicks(response.TicksToNextVendingMachineRefresh);
                        this.IsGatchaFirstBoxState = response.IsFirstBoxPriceAllowed;
                        this.FirstBoxStatePrice = response.FirstBoxPrice;
                        VendingMachineId = response.VendingMachineId;
                        MachineSlots = response.VendingMachineBoxes;

                        return Promise.Resolved();
                    }
                );
        }

        public void AddContentsToInventory(GatchaContentsData contents, bool isInteractive)
        {
            // An avatar is always collected, but its analytics event is sent only for interactive
            // adds.
            if (contents.Avatar != null)
            {
                this.InventoryModel.CollectAvatar(contents.Avatar);

                if (isInteractive)
                {
                    this.HandleAddAvatarAnalytics(contents);
                }
            }

            if (contents.UnlockedDice != null)
            {
                this.InventoryModel.UnlockDice(contents.UnlockedDice.Value);
                // Dice analytics are sent here only for non-interactive adds, and they are flagged
                // as not interactive and not used.
                if (!isInteractive)
                {
                    this.HandleAddDiceAnalytics(contents.UnlockedDice.Value, false, false);
                }
            }

            // Utility boxes send their own event whether or not the add was interactive.
            if (contents.GatchaData.BoxType == GatchaBoxType.Utility)
            {
                this.HandleAddUtilityAnalytics(contents);
            }
        }

        private void HandleAddAvatarAnalytics(GatchaContentsData contents)
        {
            // With no skin variation the theme stays null. The avatar checks below repeat the
            // caller's, because the caller only calls this when an Avatar is present.
            string theme = null;
            if (contents.GatchaData.SkinVariation != null)
            {
                theme = MainConfiguration.GetThemeName(contents.GatchaData.SkinVariation.Value);
            }

            int timesCollected = 0;
            if (contents.Avatar != null)
            {
                timesCollected = contents.Avatar.TimesCollected;
            }

            BKAnalyticsAvatarData analyticsAvatarData = null;
            if (contents.Avatar != null)
            {
                analyticsAvatarData = new BKAnalyticsAvatarData(InventoryModel.InventoryData, contents.Avatar);
            }

            BKAnalyticsEventVendingMachineCollectBox analyticEvent = new BKAnalyticsEventVendingMachineCollectBox(contents.GatchaData.BoxType, contents.GatchaData.IsPersonalized, theme, timesCollected, PurchaseItemType.Avatar, 0, analyticsAvatarData);
            this.BKAnalyticsManager.SendSessionEvent(analyticEvent);
        }

        public void HandleAddDiceAnalytics(int diceId, bool isInteractive, bool useDice)
        {
            // Looks up the dice's theme id in the inventory data, then gets its name from the
            // configuration. The dice id is sent as a string.
            int themeId = this.InventoryModel.InventoryData.GetDiceTheme(diceId).ThemeId;
            string diceTheme = this.MainConfiguration.GetThemeName(themeId);
            this.BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventDiceUnlocked(isInteractive, useDice, diceTheme, diceId.ToString()));
        }

        public void HandleAddUtilityAnalytics(GatchaContentsData contents)
        {
            // A utility event carries the item type and amount from the contents, with fixed
            // values of not personalized, no theme, zero times collected and no avatar data.
            BKAnalyticsEventVendingMachineCollectBox analyticEvent = new BKAnalyticsEventVendingMachineCollectBox(GatchaBoxType.Utility, false, null, 0, contents.ItemType, contents.Amount, null);
            this.BKAnalyticsManager.SendSessionEvent(analyticEvent);
        }
    }
}
