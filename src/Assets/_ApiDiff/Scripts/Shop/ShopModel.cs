/*
 * Keeps the client's current premium shop and fills each bundle's display prices from the billing
 * store. A login response replaces the shop, builds the list of all purchasable bundles (the shop
 * plus any promotional bundle) and starts billing initialization, which happens only once. Later
 * building-upgrade responses swap in a new shop and carry formatted prices over from the old
 * bundles by package ID, because billing is not queried again. Successful purchases are applied to
 * the player model and announced through PlayerDataChangedSignal. PostConstruct attaches all three
 * listeners, so it must run before any signal arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Billing;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Signals;
using MideRel.Billing.ProductObject;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using strange.extensions.mediation.impl;

namespace BoardKings.Shop {
    public class ShopModel : IShopModel {
        [Inject]
        public ResponseLoginSuccessSignal ResponseLoginSuccessSignal { get; private set; }

        [Inject]
        public ResponseBuildingUpgradeSuccessSignal ResponseBuildingUpgradeSuccessSignal { get; private set; }

        [Inject]
        public IBKBillingManager BKBillingManager { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public PostSuccessfulItemPurchaseSignal PostSuccessfulItemPurchaseSignal { get; set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

        public IEnumerable<ItemsBundle> ShopItems {
            // Returns a new list on each call, so callers can't alter the model's list, though the
            // bundle objects themselves are shared.
            get { return _shopItemsBundles.ToList(); }
        }

        public IEnumerable<ItemsBundle> AllPurchasableItems {
            get { return _allItemsBundles.ToList(); }
        }

        public IPromise BillingInitializationPromise {
            get { return _billingInitializationPromise; }
        }

        public bool IsBillingInitialized {
            // A rejected initialization also reads as false here.
            get { return _billingInitializationPromise.CurState == PromiseState.Resolved; }
        }

        public IPromise ShopImagesReadyPromise { get; set; }

        public bool HasCoinsTypePackages {
            // Short-circuit evaluation means FirstItem is read only for bundles without a store
            // product ID, so only those bundles must have at least one item.
            get { return _shopItemsBundles.Any(bundle => !bundle.IsInApp() && bundle.FirstItem.ItemType == PurchaseItemType.Keys); }
        }

        public bool ShouldShowStealProtection {
            get { return _premiumShop != null && _premiumShop.StoreSettings != null && _premiumShop.StoreSettings.ShowProtectionText; }
        }

        public int DefaultStealProtectionTime {
            // Falls back to 0 when no shop or store settings have arrived.
            get { return _premiumShop != null && _premiumShop.StoreSettings != null ? _premiumShop.StoreSettings.DefaultProtectionTime : 0; }
        }

        public ItemsBundle OneClickBuyRollsOffer {
            get { return _premiumShop == null ? null : _premiumShop.OneClickBuyRollsOffer; }
        }

        public ItemsBundle OneClickBuyGemsOffer {
            get { return _premiumShop == null ? null : _premiumShop.OneClickBuyGemsOffer; }
        }

        public ItemsBundle OneClickBuyJuiceOffer {
            // Only the first juice offer is exposed; a null or empty array gives null.
            get { return _premiumShop == null || _premiumShop.OneClickBuyJuiceOffers.IsNullOrEmpty() ? null : _premiumShop.OneClickBuyJuiceOffers[0]; }
        }

        public SpecialOfferData SpecialOffer {
            get { return _premiumShop == null || _premiumShop.SpecialOfferCatalog.IsNullOrEmpty() ? null : _premiumShop.SpecialOfferCatalog[0]; }
        }

        /// <summary>
        /// Stays Pending until the first billing initialization ends and stays settled afterwards,
        /// which is what blocks re-initialization.
        /// </summary>
        private readonly Promise _billingInitializationPromise = new Promise();
        /// <summary>
        /// Bundles shown in the shop; the list starts empty, so the first price copy has nothing to
        /// copy from.
        /// </summary>
        private IList<ItemsBundle> _shopItemsBundles = new List<ItemsBundle>();
        /// <summary>
        /// Shop bundles plus any promotional bundle; this list drives the billing product IDs and
        /// the price population.
        /// </summary>
        private IList<ItemsBundle> _allItemsBundles = new List<ItemsBundle>();
        private PremiumShopData _premiumShop;

        [PostConstruct]
        public void PostConstruct() {
            ResponseLoginSuccessSignal.AddListener(HandleLoginPackages);
            ResponseBuildingUpgradeSuccessSignal.AddListener(OnBuildResponse);
            PostSuccessfulItemPurchaseSignal.AddListener(HandlePurchasedResources);
        }

        private void HandleLoginPackages(ServerResponseLogin responseLogin) {
            // Captured before replacement, so prices already formatted for the old bundles can be
            // copied onto matching new ones.
            IList<ItemsBundle> previousShopItems = _shopItemsBundles;
            _premiumShop = responseLogin.CurrentPremiumShop;
            var shopItemsBundles = responseLogin.CurrentPremiumShop.ShopItems;
            _shopItemsBundles = shopItemsBundles;
            // A separate list holding the same bundle objects. Adding the promotional bundle below
            // therefore leaves the shop list untouched, while prices later set through this list
            // also show on the shop bundles.
            _allItemsBundles = responseLogin.CurrentPremiumShop.ShopItems.ToList();

            if (responseLogin.PromotionalPopup != null && responseLogin.PromotionalPopup.ItemBundle != null) {
                _allItemsBundles.Add(responseLogin.PromotionalPopup.ItemBundle);
            }
            if (shopItemsBundles != null && previousShopItems != null) {
                CopyFormattedPrices(previousShopItems, shopItemsBundles);
            }
            // Runs on every login, but only the first call does anything; later calls log an
            // error.
            InitializeBilling();
        }

        private void OnBuildResponse(ServerResponseBuildingUpgrade responseBuildingUpgrade, BuildingUpgradeRequestData buildingUpgradeRequestData) {
            UpdatePremiumShop(responseBuildingUpgrade.CurrentPremiumShop);
        }

        // the premium shop that an answer brings (a build's, a level-up perk's): its bundles keep the prices already formatted
        public void UpdatePremiumShop(PremiumShopData currentPremiumShop) {
            if (currentPremiumShop == null) {
                return;
            }

            var shopItemsBundles = currentPremiumShop.ShopItems;
            // A response without shop items keeps the current shop as it is.
            if (shopItemsBundles.IsNullOrEmpty()) {
                return;
            }

            IList<ItemsBundle> previousShopItems = _shopItemsBundles;
            // Copies before the swap, while the old bundles are still reachable. Only
            // _shopItemsBundles changes, not the list used for billing.
            CopyFormattedPrices(previousShopItems, shopItemsBundles);
            _shopItemsBundles = shopItemsBundles;
            _premiumShop = currentPremiumShop;
        }

        private void InitializeBilling() {
            // Any state other than Pending means an initialization has already run, whether it
            // succeeded or failed.
            if (_billingInitializationPromise.CurState != PromiseState.Pending) {
                BKLoggingService.Log("Reinitialization of billing not supported", LogLevelType.Error);
                return;
            }

            // Build IDs for initial prices.
            IEnumerable<string> currentPricesIDs = from item in _allItemsBundles
                                                   where item.VendorPackageID != null
                                                   select item.VendorPackageID;
            // Build IDs for sale prices.
            IEnumerable<string> preSalePricesIDs = from item in _allItemsBundles
                                                   where item.PreSaleVendorPackageID != null
                                                   select item.PreSaleVendorPackageID;
            var allIDs = currentPricesIDs.Concat(preSalePricesIDs);

            // Duplicates are dropped so each product is requested once. Bundle A with vendor ID x
            // and bundle B with vendor ID x and pre-sale ID y give the request list x, y.
            var vendorIDs = allIDs.Distinct().ToList();
            BKBillingManager.Initialize(vendorIDs)
                .Then(productDetails => {
                    PopulateFormattedPrices(productDetails, _allItemsBundles);
                    PopulateFormattedPreSalePrices(productDetails, _allItemsBundles);
                    // Resolved only after both price fields are written, so anything waiting on
                    // BillingInitializationPromise sees the prices.
                    _billingInitializationPromise.Resolve();
                })
                .Catch(exception => {
                    // On failure the promise is rejected, and because the state is no longer
                    // Pending, initialization is never attempted again.
                    _billingInitializationPromise.Reject(exception);
                });
        }

        private static void PopulateFormattedPrices(IList<StoreProductDetails> storeProductDetails, IEnumerable<ItemsBundle> bundles) {
            foreach (var storeProductDetail in storeProductDetails) {
                var product = storeProductDetail;
                // One product can price several bundles that share its ID. Bundles with no
                // matching product keep their current price, and returned products with no bundle
                // are ignored.
                var relevantBundles = bundles.Where(item => item.VendorPackageID == product.ProductId);
                foreach (var relevantBundle in relevantBundles) {
                    relevantBundle.FormattedPrice = product.FormattedPrice;
                }
            }
        }

        private static void PopulateFormattedPreSalePrices(IList<StoreProductDetails> storeProductDetails, IEnumerable<ItemsBundle> bundles) {
            foreach (var storeProductDetail in storeProductDetails) {
                var product = storeProductDetail;
                // Same matching as for the regular price, but on PreSaleVendorPackageID, writing
                // into PreSaleFormattedPrice.
                var relevantBundles = bundles.Where(item => item.PreSaleVendorPackageID == product.ProductId);
                foreach (var relevantBundle in relevantBundles) {
                    relevantBundle.PreSaleFormattedPrice = product.FormattedPrice;
                }
            }
        }

        private static void CopyFormattedPrices(IEnumerable<ItemsBundle> from, IEnumerable<ItemsBundle> to) {
            foreach (var toBundle in to) {
                // The first bundle with the same package ID wins, and two null IDs also count as
                // equal under string equality. Only FormattedPrice is copied, not the pre-sale
                // price, and bundles without a match keep their own value.
                var matchingBundle = from.FirstOrDefault(bundle => bundle.JellyPackageID == toBundle.JellyPackageID);
                if (matchingBundle != null) {
                    toBundle.FormattedPrice = matchingBundle.FormattedPrice;
                }
            }
        }

        private void HandlePurchasedResources(ItemsBundle bundle, List<PurchasedItem> resources, int newPremiumCurrencyCount) {
            GrantPurchasedResources(resources);
            // Set after the items are granted, so the server's premium count replaces whatever a
            // Premium item added. With 10 held, a Premium item of 5 and a server count of 15, the
            // player ends at 15.
            PlayerModel.PremiumCurrency = newPremiumCurrencyCount;
            // Dispatched once after all changes, so listeners see the final values.
            PlayerDataChangedSignal.Dispatch();
        }

        private void GrantPurchasedResources(List<PurchasedItem> purchasedResources) {
            foreach (var purchasedResource in purchasedResources) {
                GrantPurchasedResourceToPlayer(purchasedResource);
            }
        }

        private void GrantPurchasedResourceToPlayer(PurchasedItem purchasedResource) {
            // Cash, Keys, Energy and Premium add the item's amount to the player. Every other type
            // throws, and the exception leaves the rest of the purchase list ungranted.
            switch (purchasedResource.ItemType) {
                case PurchaseItemType.Avatar:
                    throw new NotImplementedException();
                case PurchaseItemType.Cop:
                    throw new NotImplementedException();
                case PurchaseItemType.Cash:
                    PlayerModel.Cash += purchasedResource.Amount;
                    break;
                case PurchaseItemType.Keys:
                    PlayerModel.Keys += purchasedResource.Amount;
                    break;
                case PurchaseItemType.Energy:
                    PlayerModel.Energy += purchasedResource.Amount;
                    break;
                case PurchaseItemType.Premium:
                    PlayerModel.PremiumCurrency += purchasedResource.Amount;
                    break;
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
