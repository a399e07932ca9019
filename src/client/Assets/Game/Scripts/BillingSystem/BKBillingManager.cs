/*
 * Two dictionaries link Purchase to Verify. Purchase records the server transaction id under the
 * store product id before buying. The store then calls Verify, which finds that id, has the server
 * validate the receipt and stores the server's answer under the transaction id. When the store
 * purchase resolves, Purchase takes that answer out and turns it into the PurchaseResult. This
 * relies on the order: Verify must finish storing before the store purchase resolves.
 */
using System;
using System.Collections.Generic;
using BoardKings.Billing.Communication;
using BoardKings.Game.Communication;
using MideRel.Billing.Misc;
using MideRel.Billing.ProductObject;
using MideRel.Billing.Verification;
using MideRel.Billing.Verification.Interfaces;
using RSG;

namespace BoardKings.Billing
{
    // In-app purchases: the server opens a transaction, the store charges, the server validates the receipt and
    // grants the bundle (this is the billing manager's verifier: a purchase is consumed in the store only once the
    // server has validated it). When the store does not charge, the transaction is cancelled and the purchase fails.
    public class BKBillingManager : IBKBillingManager, IVerifier
    {
        private const string NO_TRANSACTION_ERROR_FORMAT = "No server transaction was started for product {0}";

        [Inject]
        public IBillingManagerPromiseWrapper BillingManagerPromiseWrapper { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        private readonly Dictionary<string, string> _transactionIdsByProductId = new Dictionary<string, string>();
        private readonly Dictionary<string, ServerResponseValidate> _validationsByTransactionId = new Dictionary<string, ServerResponseValidate>();

        public IPromise<IList<StoreProductDetails>> Initialize(IList<string> packageIds)
        {
            // Passing this instance is what makes Verify and VerifyMultiple below the store's
            // verification step.
            return BillingManagerPromiseWrapper.Initialize(packageIds, this);
        }

        public IPromise<PurchaseResult> Purchase(string vendorId, string jellyId)
        {
            return GameServerMediatorService.RequestStartIAPTransaction(jellyId)
                .Then(transaction =>
                {
                    // The entry is keyed by vendor product id because Verify only receives the
                    // store's product. A second purchase of the same product before this one
                    // settles overwrites the entry.
                    _transactionIdsByProductId[vendorId] = transaction.TransactionId;
                    IPromise<TransactionProduct> storePurchase = BillingManagerPromiseWrapper.Purchase(new PurchaseRequest(vendorId));
                    // The failure branch hangs off the store promise separately, so it drops the
                    // mapping and asks the server to cancel. The rejection itself still travels
                    // down the returned Then chain to the caller.
                    storePurchase.Catch(exception =>
                    {
                        _transactionIdsByProductId.Remove(vendorId);
                        GameServerMediatorService.RequestCancelIAPTransaction(transaction.TransactionId);
                    });
                    return storePurchase.Then(product =>
                    {
                        _transactionIdsByProductId.Remove(vendorId);
                        // Verify has stored the server's answer before the store purchase
                        // resolves. The entry is read and removed here, so each validation is
                        // consumed once. A missing key makes the indexer throw inside the Then
                        // callback.
                        ServerResponseValidate validation = _validationsByTransactionId[transaction.TransactionId];
                        _validationsByTransactionId.Remove(transaction.TransactionId);
                        return validation;
                    });
                })
                .Then(validation => new PurchaseResult { UpdatedCurrentResources = validation.CurrentResources, AddedResources = validation.DeltaResources });
        }

        public void Verify(TransactionProduct transactionProduct, Action<VerificationResult> verificationCallback)
        {
            string transactionId;
            // With no mapping, no Purchase call recorded a server transaction for this product.
            // The result is Error, distinct from the Invalid status that a server rejection
            // produces below.
            if (!_transactionIdsByProductId.TryGetValue(transactionProduct.ProductId, out transactionId))
            {
                verificationCallback(new VerificationResult(transactionProduct, VerificationStatusType.Error, string.Format(NO_TRANSACTION_ERROR_FORMAT, transactionProduct.ProductId)));
                return;
            }

            GameServerMediatorService.RequestValidateIAPTransaction(transactionProduct.Receipt, transactionId, transactionProduct.Signature)
                .Then(validation =>
                {
                    // The answer is stored before Valid is reported, so the store purchase that
                    // resolves afterwards finds it in Purchase.
                    _validationsByTransactionId[transactionId] = validation;
                    verificationCallback(new VerificationResult(transactionProduct, VerificationStatusType.Valid));
                })
                .Catch(exception => verificationCallback(new VerificationResult(transactionProduct, VerificationStatusType.Invalid, exception.Message)));
        }

        public void VerifyMultiple(List<TransactionProduct> transactionProducts, Action<List<VerificationResult>> verificationCallback)
        {
            // Results arrive in completion order, not input order. The callback fires once, when
            // the count matches the input count. With an empty input list it never fires.
            var results = new List<VerificationResult>();
            foreach (TransactionProduct transactionProduct in transactionProducts)
            {
                Verify(transactionProduct, result =>
                {
                    results.Add(result);
                    if (results.Count == transactionProducts.Count)
                    {
                        verificationCallback(results);
                    }
                });
            }
        }
    }
}
