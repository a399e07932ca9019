/*
 * Starts an item purchase. In-app items go through the billing manager's promise; store purchases
 * that succeed dispatch the success signal and record an analytics timestamp, and failures
 * dispatch the failure signal. Other items are passed to the game server mediator, whose outcome
 * is not handled in this command.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Billing;
using BoardKings.Billing.Analytics;
using BoardKings.Game.Communication;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Shop;
using BoardKings.Timing;
using RSG;
using System;
using MideRel.Logs;

namespace BoardKings.GUI.Shop.Communication.Commands
{
    public class RequestPurchaseItemCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; set; }

        [Inject]
        public ItemsBundle ParamPurchasedItem { get; set; }

        [Inject]
        public PurchaseItemSourceType ParamPurchaseItemSourceType { get; private set; }

        [Inject]
        public IBKBillingManager JellyBillingManager { get; set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; set; }

        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; set; }

        [Inject]
        public PostFailedItemPurchaseSignal PostFailedItemPurchaseSignal { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IBillingAnalyticsReporter BillingAnalyticsReporter { get; private set; }

        public override void Execute()
        {
            // In-app items take the billing path; everything else is sent to the game server with
            // the package ID and the purchase source.
            if (ParamPurchasedItem.IsInApp())
            {
                BillingAnalyticsReporter.OnRequestItemPurchase(ParamPurchasedItem, ParamPurchaseItemSourceType);
                string vendorPackageID = ParamPurchasedItem.VendorPackageID;

                // The vendor ID selects the store product, and the package ID is passed along with
                // it.
                IPromise<PurchaseResult> purchase = JellyBillingManager.Purchase(vendorPackageID, ParamPurchasedItem.JellyPackageID);
                // Catch is chained after Then, so it also receives any exception thrown inside
                // OnPurchaseCallback, not only a rejected purchase.
                purchase.Then(purchaseResult => OnPurchaseCallback(purchaseResult))
                    .Catch(exception => OnPurchaseFailedCallback(exception));
            }
            else
            {
                GameServerMediatorService.RequestPurchaseItem(ParamPurchasedItem.JellyPackageID, ParamPurchaseItemSourceType);
            }
        }

        private void OnPurchaseCallback(PurchaseResult purchaseResult)
        {
            // The new premium currency total comes from the purchase result, not from the player
            // model.
            PostSuccessfulItemPurchaseSignal.Dispatch(ParamPurchasedItem, ParamPurchasedItem.Items, purchaseResult.UpdatedCurrentResources.PremiumCurrency);
            ReportAnalytics();
        }

        private void OnPurchaseFailedCallback(Exception exception)
        {
            // Dispatches null, so the exception's details are not passed to listeners.
            PostFailedItemPurchaseSignal.Dispatch(null);
        }

        private void ReportAnalytics()
        {
            DateTime utcTimeNow = ServerTimeTranslator.CurrentUtcServerTime;
            BKAnalyticsComplexPeopleUpdateEvent analyticsEvent = new BKAnalyticsComplexPeopleUpdateEvent();
            // The date comes from server-translated UTC time rather than the device clock and is
            // registered with the set_once action type.
            analyticsEvent.RegisterPersonData(PersonProperty.FTD_Date, utcTimeNow.ToString(), MixPanelPeopleActionType.set_once);

            BKAnalyticsManager.SendPeopleUpdate(analyticsEvent);
        }
    }
}
