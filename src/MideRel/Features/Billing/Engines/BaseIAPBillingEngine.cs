using System;
using System.Collections.Generic;
using MideRel.Billing.BillingEventArgs;
using MideRel.Billing.Engines.Interfaces;
using MideRel.Billing.Misc;
using MideRel.Billing.PrePurchase.Data;
using MideRel.Billing.ProductObject;
using UnityEngine.Purchasing;

namespace MideRel.Billing.Engines {
  /// <summary>
  /// Billing engine over the Unity IAP store; platform engines turn the store's products into TransactionProducts.
  /// This build has no IAP store: initialization fails, product lists come back empty, and every purchase
  /// and consumption ends in error (nothing is ever paid).
  /// </summary>
  public abstract class BaseIAPBillingEngine : IBillingEngine {
    private const string STORE_NOT_AVAILABLE_ERROR = "The Unity IAP store is not available";

    public event Action<ProductListUpdatedEventArgs> ProductListUpdatedEvent;
    public event Action<PurchaseProgressEventArgs> PurchaseProgressEvent;

    public void Initialize(Action<InitializationCompleteEventArgs> initCompleteCallback) {
      if(initCompleteCallback != null) {
        initCompleteCallback(new InitializationCompleteEventArgs(false, STORE_NOT_AVAILABLE_ERROR));
      }
    }

    public void Uninitialize() {
    }

    public void UpdateProductsList(List<string> productIds) {
      if(ProductListUpdatedEvent != null) {
        ProductListUpdatedEvent(new ProductListUpdatedEventArgs(false, new List<TransactionProduct>(),
            new List<StoreProductDetails>(), STORE_NOT_AVAILABLE_ERROR));
      }
    }

    public void PurchaseProduct(PurchaseRequest purchaseRequest, AbstructPrePurchaseData prePurchaseData) {
      RaiseProgress(PurchaseProgressStateType.PurchaseError,
          new TransactionProduct(purchaseRequest.ProductId, null, null, null, null));
    }

    public void ConsumeProduct(TransactionProduct transactionProduct) {
      RaiseProgress(PurchaseProgressStateType.PurchaseConsumeError, transactionProduct);
    }

    public void RestorePurchasedProducts() {
    }

    protected abstract TransactionProduct UnityProductToTransactionProduct(Product product);

    private void RaiseProgress(PurchaseProgressStateType state, TransactionProduct transactionProduct) {
      if(PurchaseProgressEvent != null) {
        PurchaseProgressEvent(new PurchaseProgressEventArgs(state, transactionProduct, STORE_NOT_AVAILABLE_ERROR));
      }
    }
  }
}
