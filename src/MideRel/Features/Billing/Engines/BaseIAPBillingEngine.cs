/*
 * Implements the billing engine over Unity IAP by acting as the store's IStoreListener. Initialize
 * starts UnityPurchasing with a configuration that has no products. OnInitialized keeps the store
 * controller, which the product and purchase calls need and which Uninitialize drops. Product ids
 * are fetched later as consumables. ProcessPurchase reports PurchaseSuccessful but returns
 * Pending, so each purchase stays open until ConsumeProduct confirms it. Subclasses supply the
 * conversion from a store Product to a TransactionProduct.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MideRel.Billing.BillingEventArgs;
using MideRel.Billing.Engines.Interfaces;
using MideRel.Billing.Misc;
using MideRel.Billing.PrePurchase.Data;
using MideRel.Billing.ProductObject;
using UnityEngine.Purchasing;

namespace MideRel.Billing.Engines {
  /// <summary>
  /// Billing engine over Unity IAP: the store is initialized empty, the products are fetched when the product list
  /// is updated, and a purchase stays pending in the store until it is consumed. Platform engines turn the store's
  /// products (with their receipts) into TransactionProducts.
  /// </summary>
  public abstract class BaseIAPBillingEngine : IBillingEngine, IStoreListener {
    private const string NOT_INITIALIZED_ERROR = "The store is not initialized";
    private const string PRODUCT_NOT_AVAILABLE_ERROR_FORMAT = "Product {0} is not available in the store";

    public event Action<ProductListUpdatedEventArgs> ProductListUpdatedEvent;
    public event Action<PurchaseProgressEventArgs> PurchaseProgressEvent;

    private Action<InitializationCompleteEventArgs> _initCompleteCallback;
    /// <summary>
    /// Set only by OnInitialized. When it is null, the calls that need it report an error or do
    /// nothing.
    /// </summary>
    private IStoreController _storeController;

    public void Initialize(Action<InitializationCompleteEventArgs> initCompleteCallback) {
      _initCompleteCallback = initCompleteCallback;
      // The builder gets no products; UpdateProductsList adds them later through
      // FetchAdditionalProducts.
      UnityPurchasing.Initialize(this, ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()));
    }

    public void Uninitialize() {
      _storeController = null;
      _initCompleteCallback = null;
    }

    public void UpdateProductsList(List<string> productIds) {
      if(_storeController == null) {
        RaiseProductListUpdated(new ProductListUpdatedEventArgs(false, new List<TransactionProduct>(), new List<StoreProductDetails>(), NOT_INITIALIZED_ERROR));
        return;
      }

      // Every id is declared Consumable.
      var definitions = new HashSet<ProductDefinition>(productIds.Select(productId => new ProductDefinition(productId, ProductType.Consumable)));
      // On success the list is rebuilt from all the products the controller holds, not only the
      // fetched ones; on failure the failure reason's name becomes the error.
      _storeController.FetchAdditionalProducts(definitions,
          () => RaiseProductListUpdated(CreateProductList()),
          failureReason => RaiseProductListUpdated(new ProductListUpdatedEventArgs(false, new List<TransactionProduct>(), new List<StoreProductDetails>(), failureReason.ToString())));
    }

    public void PurchaseProduct(PurchaseRequest purchaseRequest, AbstructPrePurchaseData prePurchaseData) {
      var requestedProduct = new TransactionProduct(purchaseRequest.ProductId, null, null, null, null);
      if(_storeController == null) {
        RaiseProgress(PurchaseProgressStateType.PurchaseError, requestedProduct, NOT_INITIALIZED_ERROR);
        return;
      }

      // Unknown or unpurchasable ids fail before the store is asked. Otherwise the outcome arrives
      // later through ProcessPurchase or OnPurchaseFailed.
      Product product = _storeController.products.WithID(purchaseRequest.ProductId);
      if(product == null || !product.availableToPurchase) {
        RaiseProgress(PurchaseProgressStateType.PurchaseError, requestedProduct, string.Format(PRODUCT_NOT_AVAILABLE_ERROR_FORMAT, purchaseRequest.ProductId));
        return;
      }

      _storeController.InitiatePurchase(product);
    }

    public void ConsumeProduct(TransactionProduct transactionProduct) {
      Product product = _storeController == null ? null : _storeController.products.WithID(transactionProduct.ProductId);
      if(product == null) {
        RaiseProgress(PurchaseProgressStateType.PurchaseConsumeError, transactionProduct, string.Format(PRODUCT_NOT_AVAILABLE_ERROR_FORMAT, transactionProduct.ProductId));
        return;
      }

      // Confirming closes the purchase that ProcessPurchase left Pending; success is reported
      // right after the call.
      _storeController.ConfirmPendingPurchase(product);
      RaiseProgress(PurchaseProgressStateType.PurchaseConsumeSuccess, transactionProduct);
    }

    /// <summary>
    /// No store call is made: the list is rebuilt from the controller, and products holding a
    /// receipt are reported as owned. Without a controller nothing is raised.
    /// </summary>
    public void RestorePurchasedProducts() {
      if(_storeController != null) {
        RaiseProductListUpdated(CreateProductList());
      }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
      _storeController = controller;
      if(_initCompleteCallback != null) {
        _initCompleteCallback(new InitializationCompleteEventArgs(true));
      }
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
      if(_initCompleteCallback != null) {
        _initCompleteCallback(new InitializationCompleteEventArgs(false, error.ToString()));
      }
    }

    /// <summary>
    /// Returning Pending keeps the transaction open in the store until ConsumeProduct confirms it,
    /// which the manager does only after a Valid verification.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
      RaiseProgress(PurchaseProgressStateType.PurchaseSuccessful, UnityProductToTransactionProduct(e.purchasedProduct));
      return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
      // User cancellation becomes PurchaseCanceled; every other reason becomes PurchaseError, with
      // the reason's name as the message.
      PurchaseProgressStateType state = failureReason == PurchaseFailureReason.UserCancelled
        ? PurchaseProgressStateType.PurchaseCanceled
        : PurchaseProgressStateType.PurchaseError;
      // Only the store-specific id and the transaction id are filled; the signature, receipt and
      // payload stay null.
      RaiseProgress(state, new TransactionProduct(product.definition.storeSpecificId, product.transactionID, null, null, null), failureReason.ToString());
    }

    /// <summary>
    /// The returned ProductId must be one the controller finds with WithID, or ConsumeProduct
    /// reports the product as not available.
    /// </summary>
    protected abstract TransactionProduct UnityProductToTransactionProduct(Product product);

    // the store's products: those holding a receipt are owned by the user
    private ProductListUpdatedEventArgs CreateProductList() {
      // Owned products are those with a receipt. Store details cover those available to purchase,
      // with their localized price string, so one product can appear in both lists.
      Product[] products = _storeController.products.all;
      return new ProductListUpdatedEventArgs(true,
          products.Where(product => product.hasReceipt).Select(product => UnityProductToTransactionProduct(product)).ToList(),
          products.Where(product => product.availableToPurchase).Select(product => new StoreProductDetails(product.definition.storeSpecificId, product.metadata.localizedPriceString)).ToList());
    }

    private void RaiseProductListUpdated(ProductListUpdatedEventArgs args) {
      if(ProductListUpdatedEvent != null) {
        ProductListUpdatedEvent(args);
      }
    }

    private void RaiseProgress(PurchaseProgressStateType state, TransactionProduct transactionProduct, string errorMessage = "") {
      if(PurchaseProgressEvent != null) {
        PurchaseProgressEvent(new PurchaseProgressEventArgs(state, transactionProduct, errorMessage));
      }
    }
  }
}
