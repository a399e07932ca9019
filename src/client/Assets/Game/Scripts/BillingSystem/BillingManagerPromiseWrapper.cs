/*
 * Turns an event-driven billing manager into promises. Initialize sets up the platform billing
 * engine once and caches that promise; each call then asks for the given product list and resolves
 * with the store details from the next list-updated event. Purchase stores a pending promise per
 * product id and starts the purchase. OnProductPurchaseUpdated later settles that promise from
 * progress events and removes it from the map. Consumed transactions that no caller is waiting on
 * go to OnRecoveredTransactionConsumed. PostConstruct must run after injection and before any of
 * this, since it hooks the manager's events.
 */
using RSG;
using MideRel.Billing;
using MideRel.Billing.Interfaces;
using MideRel.Billing.Misc;
using MideRel.Billing.Engines.Interfaces;
using MideRel.Billing.Verification.Interfaces;
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;
using System.Linq;
using BillingEventArgs = MideRel.Billing.BillingEventArgs;
using ProductObject = MideRel.Billing.ProductObject;

namespace BoardKings.Billing
{
    public class BillingManagerPromiseWrapper : IBillingManagerPromiseWrapper
    {
        [Inject]
        public IBillingManager BillingManager { get; private set; }

        [Inject]
        public IBillingEngineFactory BillingEngineFactory { get; private set; }

        /// <summary>
        /// Cached so the manager and engine are set up only once; a rejected setup stays rejected
        /// for every later Initialize call.
        /// </summary>
        private IPromise _initializePromise;
        private readonly Signal<BillingEventArgs.ProductListUpdatedEventArgs> _productListUpdatedWrapperSignal = new Signal<BillingEventArgs.ProductListUpdatedEventArgs>();
        /// <summary>
        /// Pending purchases keyed by product id; an entry is removed once it is resolved or
        /// rejected.
        /// </summary>
        private readonly Dictionary<string, IPendingPromise<ProductObject.TransactionProduct>> _productIdToPurchasePromise = new Dictionary<string, IPendingPromise<ProductObject.TransactionProduct>>();
        /// <summary>
        /// Fired for consumed transactions that no Purchase call is waiting on.
        /// </summary>
        private Signal<ProductObject.TransactionProduct> _recoverySignal = new Signal<ProductObject.TransactionProduct>();

        public BillingManagerPromiseWrapper() { }
        
        [PostConstruct]
        public void PostConstruct()
        {
            BillingManager.ProductProgressUpdatedEvent += OnProductPurchaseUpdated;
            // Routed through a wrapper signal so Initialize can attach one-shot listeners with
            // AddOnce.
            BillingManager.ProductListUpdatedEvent += _productListUpdatedWrapperSignal.Dispatch;
        }

        public void OnProductPurchaseUpdated(BillingEventArgs.PurchaseProgressEventArgs purchaseProgress)
        {
            var productId = purchaseProgress.TransactionProduct.ProductId;
            IPendingPromise<ProductObject.TransactionProduct> purchasePromise = null;
            // Dictionary lookups throw on a null key, so a null id just leaves no promise to
            // settle.
            if (productId != null && _productIdToPurchasePromise.ContainsKey(productId))
            {
                purchasePromise = _productIdToPurchasePromise[productId];
            }
			
            if (purchaseProgress.ProgressState == PurchaseProgressStateType.PurchaseConsumeSuccess)
			{
                if (purchasePromise != null)
                {
                    purchasePromise.Resolve(purchaseProgress.TransactionProduct);
				    _productIdToPurchasePromise.Remove(productId);
			    }
			    else
			    {
				    // No caller is waiting on this product, so the consumed transaction goes to
				    // recovery listeners instead.
				    _recoverySignal.Dispatch(purchaseProgress.TransactionProduct);
			    }
			}
			else if(IsPurchaseAborted(purchaseProgress.ProgressState))
			{
			    if(purchasePromise != null)
			    {
				    purchasePromise.Reject(new Exception(purchaseProgress.ErrorMessage));
				    _productIdToPurchasePromise.Remove(productId);
			    }
			}
        }

        public IPromise<IList<ProductObject.StoreProductDetails>> Initialize(IList<string> packageIds, IVerifier verifier)
        {
            if (_initializePromise == null)
			{
		        _initializePromise = InitializeBillingManager(verifier, BillingEngineFactory.CreatePlatformBillingEngine());
            }

            // Runs after the cached setup settles, and each call sends a fresh product-list
            // request.
            return _initializePromise.Then(() =>
			{
                return new Promise<IList<ProductObject.StoreProductDetails>>((resolver, rejecter) =>
				{
				    // The listener is attached before the request, so a result dispatched during
				    // UpdateProductList is not missed; only the next list update settles this
				    // promise.
				    _productListUpdatedWrapperSignal.AddOnce(listUpdatedResult =>
                    {
                        if(listUpdatedResult.IsUpdatedSuccessfully)
                        {
                            resolver(listUpdatedResult.StoreProductDetailList.ToList());
                        }
                        else
                        {
                            rejecter(new Exception(listUpdatedResult.ErrorMessage));
                        }
                    });
				    BillingManager.UpdateProductList(packageIds.ToList(), null);                    
				});
            });
        }

        public Signal<ProductObject.TransactionProduct> OnRecoveredTransactionConsumed
        {
            get
            {
                return _recoverySignal;
            }
        }
        
        private IPromise InitializeBillingManager(IVerifier verifier, IBillingEngine billingEngine)
        {   
            return new Promise((resolver, rejecter) =>
            {
                BillingManager.Initialize(verifier,
                   initResult => {
                       if(initResult.IsInitializedSuccessfully)
                       {
                           resolver();
                       }
                       else
                       {
                           rejecter(new Exception(initResult.InitializationErrorMessage));
                       }
                   }, billingEngine, null, 5f);
            });
        }

        public IPromise<ProductObject.TransactionProduct> Purchase(PurchaseRequest purchaseRequest)
		{
            var purchasePromise = new Promise<ProductObject.TransactionProduct>();
            // A later request for the same id replaces this entry, so progress events settle only
            // the latest promise.
            _productIdToPurchasePromise[purchaseRequest.ProductId] = purchasePromise;
            
		    // The promise is registered before starting, so a progress event raised during
		    // PurchaseProduct still finds it.
		    BillingManager.PurchaseProduct(purchaseRequest);

		    return purchasePromise;
		}

        /// <summary>
        /// These failure states reject and drop the pending purchase promise, and cancellation
        /// counts as a failure.
        /// </summary>
        public bool IsPurchaseAborted(PurchaseProgressStateType type)
    	{
    		return type == PurchaseProgressStateType.PurchaseError ||
    			   type == PurchaseProgressStateType.VerificationError ||
    			   type == PurchaseProgressStateType.VerificationFailed ||
    			   type == PurchaseProgressStateType.PurchaseConsumeError ||
    			   type == PurchaseProgressStateType.PurchaseCanceled;
    	}
	}
}
