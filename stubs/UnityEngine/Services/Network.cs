// Stand-in for Unity's engine (UnityEngine, UnityEngine.Networking): there is no network; every request is done at once with the error "no network", and no asset bundle loads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url) { this.url = url; }
        public WWW(string url, WWWForm form) : this(url) { }
        public WWW(string url, byte[] postData) : this(url) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url) { }

        public string url { get; }
        public bool isDone { get { return true; } }
        public string error { get { return "no network"; } }
        public string text { get { return ""; } }
        public byte[] bytes { get { return new byte[0]; } }
        public int bytesDownloaded { get { return 0; } }
        public Texture2D texture { get { return null; } }
        public AssetBundle assetBundle { get { return null; } }
        public override bool keepWaiting { get { return false; } }
        public void LoadImageIntoTexture(Texture2D texture) { }
        public void Dispose() { }
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest() { m_done = true; }
        public Object asset { get { return null; } }
    }

    public class AssetBundle : Object
    {
        AssetBundle() { }
        public Object LoadAsset(string name) { return null; }
        public Object LoadAsset(string name, Type type) { return null; }
        public T LoadAsset<T>(string name) where T : Object { return null; }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return new AssetBundleRequest(); }
        public Object[] LoadAssetWithSubAssets(string name, Type type) { return new Object[0]; }
        public string[] GetAllAssetNames() { return new string[0]; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { Complete(); }
    }

    public class UnityWebRequest : IDisposable
    {
        UnityWebRequest(string url) { this.url = url; }
        public string url { get; set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public long responseCode { get { return 0; } }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri); }
        public UnityWebRequestAsyncOperation SendWebRequest() { isDone = true; error = "no network"; return new UnityWebRequestAsyncOperation(); }
        public string GetResponseHeader(string name) { return null; }
        public void Dispose() { }
    }
}
