/*
 * Billing in two promised steps: Initialize with package ids yields store product details, and
 * Purchase by vendorId and jellyId yields a result.
 */
using System.Collections.Generic;
using BoardKings.Shop;
using MideRel.Billing;
using MideRel.Billing.ProductObject;
using MideRel.Billing.Verification.Interfaces;
using RSG;

namespace BoardKings.Billing
{
    public interface IBKBillingManager
    {
        IPromise<IList<StoreProductDetails>> Initialize(IList<string> packageIds);
        IPromise<PurchaseResult> Purchase(string vendorId, string jellyId);
    }
}
