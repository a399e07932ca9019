// Stand-in for Unity's engine (UnityEngine.Purchasing, SocialPlatforms, Profiling, Android): billing answers unpaid, social sign-in is not available, the profiler reads zeros, and this is not Android.
using System;

namespace UnityEngine.Purchasing
{
    using System.Collections.Generic;

    public enum ProductType { Consumable }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseFailureReason { UserCancelled, PaymentDeclined }

    public enum PurchaseProcessingResult { Pending }

    public class ProductDefinition
    {
        /// <summary>
        /// The product type is dropped, whereas Unity's definition keeps it in its type property.
        /// </summary>
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; }
        public string id { get; }
        public string storeSpecificId { get; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(); }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; internal set; }
        public bool hasReceipt { get { return receipt != null; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> m_Products = new List<Product>();
        public Product[] all { get { return m_Products.ToArray(); } }
        public Product WithID(string id) { return m_Products.Find(product => product.definition.id == id); }
        internal void Add(Product product) { m_Products.Add(product); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly HashSet<ProductDefinition> m_Products = new HashSet<ProductDefinition>();
        /// <summary>
        /// The modules passed in are ignored; the store is always the unpaid one that Initialize
        /// builds.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { m_Products.Add(new ProductDefinition(id, type)); return this; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
        void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public static class UnityPurchasing
    {
        // The store is there and lists the products asked for, with no price; it takes no payment, so every purchase
        // is declined and none is ever handed to ProcessPurchase.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new UnpaidStore(listener);
            store.FetchAdditionalProducts(builder.m_Products, null, null);
            // OnInitialized runs before Initialize returns; Unity reports initialization later,
            // asynchronously, so code that runs after Initialize already finds the store
            // initialized here.
            listener.OnInitialized(store, store);
        }

        sealed class UnpaidStore : IStoreController, IExtensionProvider
        {
            readonly IStoreListener m_Listener;
            public UnpaidStore(IStoreListener listener) { m_Listener = listener; products = new ProductCollection(); }
            public ProductCollection products { get; }
            /// <summary>
            /// OnPurchaseFailed is called before InitiatePurchase returns; in Unity the result
            /// comes back later.
            /// </summary>
            public void InitiatePurchase(Product product) { m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); }
            public void ConfirmPendingPurchase(Product product) { }
            public void FetchAdditionalProducts(HashSet<ProductDefinition> definitions, Action successCallback, Action<InitializationFailureReason> failCallback)
            {
                foreach (ProductDefinition definition in definitions)
                    if (products.WithID(definition.id) == null) products.Add(new Product(definition) { availableToPurchase = true });
                if (successCallback != null) successCallback();
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    sealed class UnavailablePlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser { get { return this; } }
        public string id { get { return "0"; } }
        public bool authenticated { get { return false; } }
        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetMonoHeapSizeLong() { return 0; }
        public static long GetMonoUsedSizeLong() { return 0; }
        public static uint GetTempAllocatorSize() { return 0; }
        public static long GetTotalAllocatedMemoryLong() { return 0; }
        public static long GetTotalReservedMemoryLong() { return 0; }
        public static long GetTotalUnusedReservedMemoryLong() { return 0; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static SocialPlatforms.ISocialPlatform s_Active;
        public static SocialPlatforms.ISocialPlatform Active { get { return s_Active ?? (s_Active = new SocialPlatforms.UnavailablePlatform()); } set { s_Active = value; } }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw new Exception("AndroidJavaObject: Java classes are only available on Android (" + className + ")"); }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void Call(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
