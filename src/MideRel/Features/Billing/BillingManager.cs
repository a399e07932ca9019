using System;
using System.Collections.Generic;
using MideRel.Billing.BillingEventArgs;
using MideRel.Billing.Engines.Interfaces;
using MideRel.Billing.Interfaces;
using MideRel.Billing.Misc;
using MideRel.Billing.PrePurchase.Interfaces;
using MideRel.Billing.ProductObject;
using MideRel.Billing.Verification.Interfaces;

namespace MideRel.Billing {
  /// <summary>
  /// Runs purchases through a platform billing engine: the engine's product list and purchase progress are
  /// passed on, and a successful purchase is consumed before it counts as done.
  /// </summary>
  public class BillingManager : IBillingManager {
    private const string NOT_INITIALIZED_ERROR = "Billing is not initialized";

    public event Action<ProductListUpdatedEventArgs> ProductListUpdatedEvent;
    public event Action<PurchaseProgressEventArgs> ProductProgressUpdatedEvent;

    private IBillingEngine _billingEngine;

    public List<StoreProductDetails> AvailableProducts { get; private set; }
    public bool IsBillingInitialized { get; private set; }
    public IVerifier Verifier { get; set; }

    public BillingManager() {
      AvailableProducts = new List<StoreProductDetails>();
    }

    public void Initialize(IVerifier verifier, Action<InitializationCompleteEventArgs> initCompleteCallback, IBillingEngine billingEngine, IPrePurchaseHandler purchaseHandler = null, float initTimeoutSecs = 5F) {
      Verifier = verifier;
      _billingEngine = billingEngine;
      _billingEngine.ProductListUpdatedEvent += OnProductListUpdated;
      _billingEngine.PurchaseProgressEvent += OnPurchaseProgress;
      _billingEngine.Initialize(result => {
        IsBillingInitialized = result.IsInitializedSuccessfully;
        if(initCompleteCallback != null) {
          initCompleteCallback(result);
        }
      });
    }

    public void Uninitialize() {
      if(_billingEngine != null) {
        _billingEngine.ProductListUpdatedEvent -= OnProductListUpdated;
        _billingEngine.PurchaseProgressEvent -= OnPurchaseProgress;
        _billingEngine.Uninitialize();
      }
      _billingEngine = null;
      IsBillingInitialized = false;
    }

    public void UpdateProductList(List<string> productIds, List<string> nonconsumableProductIds) {
      if(!IsBillingInitialized) {
        OnProductListUpdated(new ProductListUpdatedEventArgs(false, new List<TransactionProduct>(), new List<StoreProductDetails>(), NOT_INITIALIZED_ERROR));
        return;
      }
      _billingEngine.UpdateProductsList(productIds);
    }

    public void PurchaseProduct(PurchaseRequest purchaseRequest) {
      if(!IsBillingInitialized) {
        RaiseProgress(new PurchaseProgressEventArgs(PurchaseProgressStateType.PurchaseError,
            new TransactionProduct(purchaseRequest.ProductId, null, null, null, null), NOT_INITIALIZED_ERROR));
        return;
      }
      _billingEngine.PurchaseProduct(purchaseRequest, null);
    }

    public void RestorePurchasedProducts() {
      if(IsBillingInitialized) {
        _billingEngine.RestorePurchasedProducts();
      }
    }

    private void OnProductListUpdated(ProductListUpdatedEventArgs args) {
      if(args.IsUpdatedSuccessfully) {
        AvailableProducts = args.StoreProductDetailList;
      }
      if(ProductListUpdatedEvent != null) {
        ProductListUpdatedEvent(args);
      }
    }

    private void OnPurchaseProgress(PurchaseProgressEventArgs args) {
      RaiseProgress(args);
      if(args.ProgressState == PurchaseProgressStateType.PurchaseSuccessful) {
        _billingEngine.ConsumeProduct(args.TransactionProduct);
      }
    }

    private void RaiseProgress(PurchaseProgressEventArgs args) {
      if(ProductProgressUpdatedEvent != null) {
        ProductProgressUpdatedEvent(args);
      }
    }
  }
}
