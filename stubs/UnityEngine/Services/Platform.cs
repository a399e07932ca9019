// Stand-in for Unity's engine (UnityEngine.Purchasing, SocialPlatforms, Profiling, Android): billing answers unpaid, social sign-in is not available, the profiler reads zeros, and this is not Android.
using System;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        internal ProductDefinition(string storeSpecificId) { this.storeSpecificId = storeSpecificId; }
        public string storeSpecificId { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public bool availableToPurchase { get; internal set; }
        public bool hasReceipt { get { return receipt != null; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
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
