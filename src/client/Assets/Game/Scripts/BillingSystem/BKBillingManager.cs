using System.Collections.Generic;
using BoardKings.Game.Communication;
using MideRel.Billing.Misc;
using MideRel.Billing.ProductObject;
using RSG;

namespace BoardKings.Billing
{
    // In-app purchases: the server opens a transaction, the store charges, the server validates the receipt and
    // grants the bundle. When the store does not charge, the transaction is cancelled and the purchase fails.
    public class BKBillingManager : IBKBillingManager
    {
        [Inject]
        public IBillingManagerPromiseWrapper BillingManagerPromiseWrapper { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        public IPromise<IList<StoreProductDetails>> Initialize(IList<string> packageIds)
        {
            return BillingManagerPromiseWrapper.Initialize(packageIds, null);
        }

        public IPromise<PurchaseResult> Purchase(string vendorId, string jellyId)
        {
            return GameServerMediatorService.RequestStartIAPTransaction(jellyId)
                .Then(transaction =>
                {
                    IPromise<TransactionProduct> storePurchase = BillingManagerPromiseWrapper.Purchase(new PurchaseRequest(vendorId));
                    storePurchase.Catch(exception => GameServerMediatorService.RequestCancelIAPTransaction(transaction.TransactionId));
                    return storePurchase.Then(product => GameServerMediatorService.RequestValidateIAPTransaction(product.Receipt, transaction.TransactionId, product.Signature));
                })
                .Then(validation => new PurchaseResult { UpdatedCurrentResources = validation.CurrentResources, AddedResources = validation.DeltaResources });
        }
    }
}
