/*
 * Handles the server's reply to an item purchase. A reply with no data, or with a result other
 * than OK, goes out as PostFailedItemPurchaseSignal with the raw response. Otherwise the command
 * finds the bought bundle in ShopModel by its package id. It then dispatches
 * PostSuccessfulItemPurchaseSignal with that bundle, the granted items and the new premium
 * currency total. Last, it sends a store-acquire analytics event.
 */
using System;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Shop;
using MideRel.ServerComms.GameServerComms;
using strange.extensions.command.impl;

namespace BoardKings.GUI.Shop.Communication.Commands
{
    public class ResponsePurchaseItemCommand : Command
    {
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IShopModel ShopModel { get; private set; }

        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; set; }

        [Inject]
        public PostFailedItemPurchaseSignal PostFailedItemPurchaseSignal { get; set; }

        [Inject]
        public Response<ServerResponsePurchaseItem> ParamServerResponse { get; set; }

        [Inject]
        public PurchaseItemSourceType ParamPurchaseItemSourceType { get; private set; }

        public override void Execute()
        {
            // A reply with no data is handled as a failure, on the same signal as a rejected
            // purchase, so listeners get one path for both.
            if (ParamServerResponse.ResponseData == null)
            {
                PostFailedItemPurchaseSignal.Dispatch(ParamServerResponse);
                return;
            }

            var purchasedItemId = ParamServerResponse.ResponseData.ItemsBundleIdToPurchase;
            var itemsPurchased = ParamServerResponse.ResponseData.ItemsPurchased;
            var resources = ParamServerResponse.ResponseData.CurrentResources;
            var newPremiumCurrencyCount = resources.PremiumCurrency;

            var isRequestSucceed = ParamServerResponse.ResponseData.Result == Game.Communication.ServerResponseStatusType.OK;
            // The failure is dispatched before the bundle lookup, so a rejected purchase never
            // reaches the bundle search or the analytics report.
            if (isRequestSucceed == false)
            {
                PostFailedItemPurchaseSignal.Dispatch(ParamServerResponse);
                return;
            }

            // First throws InvalidOperationException if no bundle in AllPurchasableItems has a
            // JellyPackageID equal to the returned id.
            var purchasedBundle = ShopModel.AllPurchasableItems.First(item => item.JellyPackageID == purchasedItemId);
            PostSuccessfulItemPurchaseSignal.Dispatch(purchasedBundle, itemsPurchased, newPremiumCurrencyCount);

            // Analytics runs after the success signal, so UI listeners react first.
            ReportToAnalytics(purchasedBundle);
        }

        /// <summary>
        /// Returns at once outside an analytics session. The event takes its item type and amount
        /// from the first purchased item only.
        /// </summary>
        private void ReportToAnalytics(ItemsBundle purchasedBundle)
        {
            if(BKAnalyticsManager.IsInSession == false) { return; }

            var serverResponse = ParamServerResponse.ResponseData;
            var bundleId = serverResponse.ItemsBundleIdToPurchase;
            var itemType = serverResponse.ItemsPurchased.First().ItemType;
            var itemAmount = serverResponse.ItemsPurchased.First().Amount;
            var bundleIndex = GetBundleIndex(purchasedBundle, itemType);

            var acquireEvent =
                new BKAnalyticsEventStoreAcquire(bundleId, bundleIndex, itemType,
                    ParamPurchaseItemSourceType, purchasedBundle.Price, itemAmount);

            BKAnalyticsManager.SendSessionEvent(acquireEvent);
        }

        /// <summary>
        /// Gives a 1-based rank among bundles of the same type, ordered by first-item amount.
        /// Example: gem bundles of 100, 500 and 1200, buying the 500 one, gives IndexOf 1 and
        /// returns 2. A bundle not in the list gives -1 + 1 = 0.
        /// </summary>
        private int GetBundleIndex(ItemsBundle purchasedBundle, PurchaseItemType purchasedType)
        {
            // All items will always have one bundle item, so FirstItem is fine.
            var bundles = ShopModel.AllPurchasableItems.Where(bundle => bundle.FirstItem.ItemType == purchasedType).OrderBy(bundle => bundle.FirstItem.Amount).ToList();
            return bundles.IndexOf(purchasedBundle) + 1;
        }
    }
}
