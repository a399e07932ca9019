/*
 * Runs purchases through an IBillingEngine and reports them to callers by event. Initialize
 * subscribes to the engine's two events and starts engine init. Unless the engine completes
 * synchronously, it also starts a realtime timeout coroutine; whichever of the engine and the
 * timeout finishes first sets IsBillingInitialized and calls the init callback once. Product-list
 * and purchase-progress events are forwarded, and a PurchaseSuccessful event also starts
 * verification. Only a Valid verdict leads to ConsumeProduct on the engine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MideRel.Billing.BillingEventArgs;
using MideRel.Billing.Engines.Interfaces;
using MideRel.Billing.Interfaces;
using MideRel.Billing.Misc;
using MideRel.Billing.PrePurchase.Interfaces;
using MideRel.Billing.ProductObject;
using MideRel.Billing.Verification;
using MideRel.Billing.Verification.Interfaces;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.Billing {
  /// <summary>
  /// Runs purchases through a platform billing engine: the engine's product list and purchase progress are
  /// passed on; a purchase the store reports as successful is checked by the Verifier and consumed only when
  /// the Verifier finds it valid.
  /// </summary>
  public class BillingManager : IBillingManager {
    private const string NOT_INITIALIZED_ERROR = "Billing is not initialized";
    private const string INIT_TIMEOUT_ERROR_FORMAT = "Billing initialization timed out after {0} seconds";
    private const string NO_VERIFIER_ERROR = "There is no verifier to verify the purchase";

    public event Action<ProductListUpdatedEventArgs> ProductListUpdatedEvent;
    public event Action<PurchaseProgressEventArgs> ProductProgressUpdatedEvent;

    private IBillingEngine _billingEngine;
    private IPrePurchaseHandler _purchaseHandler;
    private Action<InitializationCompleteEventArgs> _initCompleteCallback;
    /// <summary>
    /// Ensures only the first of the engine's answer and the timeout counts; each Initialize resets
    /// it.
    /// </summary>
    private bool _isInitCompleted;
    /// <summary>
    /// Handle of the running timeout coroutine, kept so CompleteInitialization can stop it; null
    /// when no timeout runs.
    /// </summary>
    private Coroutine _initTimeout;

    /// <summary>
    /// Replaced only by a successful product-list update; empty until then.
    /// </summary>
    public List<StoreProductDetails> AvailableProducts { get; private set; }
    public bool IsBillingInitialized { get; private set; }
    public IVerifier Verifier { get; set; }

    public BillingManager() {
      AvailableProducts = new List<StoreProductDetails>();
    }

    /// <summary>
    /// Must come first: until the engine reports success, UpdateProductList and PurchaseProduct
    /// answer with NOT_INITIALIZED_ERROR, and RestorePurchasedProducts does nothing.
    /// </summary>
    public void Initialize(IVerifier verifier, Action<InitializationCompleteEventArgs> initCompleteCallback, IBillingEngine billingEngine, IPrePurchaseHandler purchaseHandler = null, float initTimeoutSecs = 5F) {
      Verifier = verifier;
      _purchaseHandler = purchaseHandler;
      _initCompleteCallback = initCompleteCallback;
      _isInitCompleted = false;
      _billingEngine = billingEngine;
      // Subscribed before _billingEngine.Initialize, so events the engine raises during init reach
      // this manager.
      _billingEngine.ProductListUpdatedEvent += OnProductListUpdated;
      _billingEngine.PurchaseProgressEvent += OnPurchaseProgress;
      _billingEngine.Initialize(CompleteInitialization);
      // An engine that calls back synchronously has already set _isInitCompleted, so no timeout
      // starts. Example: with the default 5 seconds and no answer, the init callback gets a
      // failure after 5 real seconds.
      if(!_isInitCompleted) {
        _initTimeout = JBMonoHelper.HelperGameObject.StartCoroutine(FailInitializationAfter(initTimeoutSecs));
      }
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
      // Both lists reach the engine as one list, and a null nonconsumable list counts as empty.
      // Example: [a, b] and [c] send [a, b, c].
      _billingEngine.UpdateProductsList(productIds.Concat(nonconsumableProductIds ?? new List<string>()).ToList());
    }

    public void PurchaseProduct(PurchaseRequest purchaseRequest) {
      if(!IsBillingInitialized) {
        // Reported as a PurchaseError progress event that carries only the requested product id.
        RaiseProgress(new PurchaseProgressEventArgs(PurchaseProgressStateType.PurchaseError,
            new TransactionProduct(purchaseRequest.ProductId, null, null, null, null), NOT_INITIALIZED_ERROR));
        return;
      }

      if(_purchaseHandler == null) {
        _billingEngine.PurchaseProduct(purchaseRequest, null);
        return;
      }
      // With a handler, the engine purchase starts only when the handler calls back, and it
      // carries the handler's PrePurchaseData; without a handler the engine gets null.
      _purchaseHandler.StartPrePurchaseFlow(prePurchaseResult => _billingEngine.PurchaseProduct(purchaseRequest, prePurchaseResult.PrePurchaseData), purchaseRequest);
    }

    public void RestorePurchasedProducts() {
      if(IsBillingInitialized) {
        _billingEngine.RestorePurchasedProducts();
      }
    }

    private void CompleteInitialization(InitializationCompleteEventArgs result) {
      if(_isInitCompleted) {
        return;
      }
      _isInitCompleted = true;
      if(_initTimeout != null) {
        JBMonoHelper.HelperGameObject.StopCoroutine(_initTimeout);
        _initTimeout = null;
      }
      // Follows the reported result, so a failed or timed-out init leaves billing uninitialized.
      IsBillingInitialized = result.IsInitializedSuccessfully;
      if(_initCompleteCallback != null) {
        _initCompleteCallback(result);
      }
    }

    private IEnumerator FailInitializationAfter(float timeoutSecs) {
      yield return new WaitForSecondsRealtime(timeoutSecs);
      // Cleared before CompleteInitialization runs, so that method does not try to stop the
      // coroutine it is being called from.
      _initTimeout = null;
      CompleteInitialization(new InitializationCompleteEventArgs(false, string.Format(INIT_TIMEOUT_ERROR_FORMAT, timeoutSecs)));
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
      // Progress is forwarded first, then verification starts; its outcome arrives as further
      // progress events.
      if(args.ProgressState == PurchaseProgressStateType.PurchaseSuccessful) {
        VerifyAndConsume(args.TransactionProduct);
      }
    }

    private void VerifyAndConsume(TransactionProduct transactionProduct) {
      if(Verifier == null) {
        RaiseProgress(new PurchaseProgressEventArgs(PurchaseProgressStateType.VerificationError, transactionProduct, NO_VERIFIER_ERROR));
        return;
      }

      // Valid reports VerificationSuccess and then consumes the product. Invalid reports
      // VerificationFailed, and any other status reports VerificationError, each with the
      // verifier's message; neither of those consumes anything.
      Verifier.Verify(transactionProduct, result => {
        switch(result.Status) {
          case VerificationStatusType.Valid:
            RaiseProgress(new PurchaseProgressEventArgs(PurchaseProgressStateType.VerificationSuccess, transactionProduct));
            _billingEngine.ConsumeProduct(transactionProduct);
            break;
          case VerificationStatusType.Invalid:
            RaiseProgress(new PurchaseProgressEventArgs(PurchaseProgressStateType.VerificationFailed, transactionProduct, result.ErrorMessage));
            break;
          default:
            RaiseProgress(new PurchaseProgressEventArgs(PurchaseProgressStateType.VerificationError, transactionProduct, result.ErrorMessage));
            break;
        }
      });
    }

    private void RaiseProgress(PurchaseProgressEventArgs args) {
      if(ProductProgressUpdatedEvent != null) {
        ProductProgressUpdatedEvent(args);
      }
    }
  }
}
