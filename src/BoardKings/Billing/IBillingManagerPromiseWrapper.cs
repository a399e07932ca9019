/*
 * Promise-based billing: Initialize takes package ids and a verifier and yields product details,
 * and Purchase turns a PurchaseRequest into a TransactionProduct. A signal hands out recovered
 * transactions once they are consumed.
 */
using System.Collections.Generic;
using BoardKings.GUI.Shop;
using BoardKings.Shop;
using RSG;
using strange.extensions.signal.impl;
using MideRel.Billing;
using MideRel.Billing.Misc;
using MideRel.Billing.ProductObject;
using MideRel.Billing.Verification.Interfaces;

namespace BoardKings.Billing
{
    public interface IBillingManagerPromiseWrapper
    {
        IPromise<TransactionProduct> Purchase(PurchaseRequest purchaseRequest);
        IPromise<IList<StoreProductDetails>> Initialize(IList<string> packageIds, IVerifier verifier);
        Signal<TransactionProduct> OnRecoveredTransactionConsumed { get; }
    }
}
