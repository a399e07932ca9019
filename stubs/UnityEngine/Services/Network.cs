// Stand-in for Unity's engine (UnityEngine, UnityEngine.Networking): WWW and UnityWebRequest fetch http(s) and file URLs for real
// (a fetched PNG gives a blank texture of its size).
// The answer is taken in by the frame loop at the start of a frame (a frame waits at most its own length for pending answers);
// where nothing answers, the request ends with an error string, as in Unity.
// An asset bundle is a bundle file (JSON, see AssetBundle) served as any other file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    // A request on its way: the fetch runs off the main thread; Poll (the frame loop) takes its answer in and calls onDone.
    internal sealed class WebFetch
    {
        sealed class Answer { public long status; public byte[] bytes = new byte[0]; public string error; public Dictionary<string, string> headers = new Dictionary<string, string>(); }

        static readonly HttpClient s_client = new HttpClient();
        static readonly List<WebFetch> s_pending = new List<WebFetch>();

        readonly Task<Answer> m_task;
        readonly Action m_onDone;
        Answer m_answer;

        internal WebFetch(string method, string url, byte[] body, Dictionary<string, string> headers, Action onDone)
        {
            m_onDone = onDone;
            m_task = Task.Run(() => Fetch(method, url, body, headers));
            s_pending.Add(this);
        }

        internal bool done => m_answer != null;
        internal long status => m_answer?.status ?? 0;
        internal byte[] bytes => m_answer?.bytes ?? new byte[0];
        internal string error => m_answer?.error;
        internal string Header(string name) => m_answer != null && m_answer.headers.TryGetValue(name, out var v) ? v : null;
        internal void Abort() => s_pending.Remove(this);

        internal static void Poll(float frameTime)
        {
            if (s_pending.Count == 0) return;
            Task.WaitAll(s_pending.Select(p => (Task)p.m_task).ToArray(), TimeSpan.FromSeconds(frameTime));
            foreach (var p in s_pending.Where(p => p.m_task.IsCompleted).ToArray())
            {
                s_pending.Remove(p);
                p.m_answer = p.m_task.Result;
                p.m_onDone?.Invoke();
            }
        }
        internal static void Reset() => s_pending.Clear();

        static async Task<Answer> Fetch(string method, string url, byte[] body, Dictionary<string, string> headers)
        {
            var answer = new Answer();
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) { answer.bytes = await File.ReadAllBytesAsync(uri.LocalPath); return answer; }
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) { answer.error = "Unsupported URL"; return answer; }
                using (var request = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (body != null) request.Content = new ByteArrayContent(body);
                    if (headers != null)
                        foreach (var h in headers)
                            if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (var response = await s_client.SendAsync(request))
                    {
                        answer.status = (long)response.StatusCode;
                        answer.bytes = await response.Content.ReadAsByteArrayAsync();
                        foreach (var h in response.Headers.Concat(response.Content.Headers)) answer.headers[h.Key] = string.Join(", ", h.Value);
                        if (!response.IsSuccessStatusCode) answer.error = answer.status + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (UriFormatException) { answer.error = "Malformed URL"; }
            catch (HttpRequestException e) when (e.InnerException is SocketException s && s.SocketErrorCode == SocketError.HostNotFound) { answer.error = "Cannot resolve destination host"; }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is UnauthorizedAccessException) { answer.error = "Cannot connect to destination host"; }
            catch (Exception e) { answer.error = e.Message; }
            return answer;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        internal byte[] data => Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebFetch m_fetch;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_fetch = new WebFetch(postData == null ? "GET" : "POST", url, postData, headers, null);
        }

        public string url { get; }
        public bool isDone => m_fetch.done;
        public string error => m_fetch.error;
        public string text { get { using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true)) return reader.ReadToEnd(); } }
        public byte[] bytes => m_fetch.bytes;
        public int bytesDownloaded => bytes.Length;
        // a PNG's texture, of the size its header gives (its pixels are not decoded); other answers give none
        public Texture2D texture
        {
            get
            {
                var b = bytes;
                // Only PNG data is recognized here; Unity also reads JPG data and gives a small
                // question-mark texture for data that is not an image.
                if (b == null || b.Length < 24 || b[0] != 0x89 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return null;
                return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            }
        }
        AssetBundle m_assetBundle;
        public AssetBundle assetBundle => m_assetBundle ??= isDone && error == null ? AssetBundle.FromFile(Path.GetFileName(new Uri(url).AbsolutePath), bytes) : null;
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// Leaves the texture unchanged, whereas Unity's method loads the downloaded image into it
        /// and resizes it to the image.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D texture) { }
        public void Dispose() { m_fetch.Abort(); }
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        /// <summary>
        /// The request is already complete when it is returned; in Unity an asset load request
        /// finishes over later frames, so code that yields on it carries on in the same frame here.
        /// </summary>
        internal AssetBundleRequest(Object asset) { this.asset = asset; Complete(); }
        public Object asset { get; }
    }

    // A bundle file is JSON: {"assets": {"<name>": <an .asset.json or .prefab.json body>}}; each listed asset is built as Resources
    // builds its files. A load of a name the bundle does not list gives null, as in Unity.
    public class AssetBundle : Object
    {
        readonly Dictionary<string, JObject> m_bodies = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> m_built = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        AssetBundle() { }
        internal static AssetBundle FromFile(string name, byte[] bytes)
        {
            JObject file;
            try { file = JObject.Parse(Encoding.UTF8.GetString(bytes)); }
            catch (JsonException) { Debug.LogError("The AssetBundle '" + name + "' could not be loaded: not a bundle file"); return null; }
            var bundle = new AssetBundle { name = name };
            foreach (var asset in (file["assets"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>()) bundle.m_bodies[asset.Name] = (JObject)asset.Value;
            return bundle;
        }

        Object Listed(string name)
        {
            if (!m_bodies.TryGetValue(name, out var body)) return null;
            if (!m_built.TryGetValue(name, out var o) || o == null)
                m_built[name] = o = body["type"] != null ? Resources.Asset(body, Path.GetFileNameWithoutExtension(name)) : (Object)Resources.Prefab(body);
            return o;
        }
        public Object LoadAsset(string name) { return Listed(name); }
        public Object LoadAsset(string name, Type type)
        {
            var o = Listed(name);
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(o) ? o : null;
        }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        /// <summary>
        /// Gives at most the main asset, whereas Unity's method also returns the asset's
        /// sub-assets.
        /// </summary>
        public Object[] LoadAssetWithSubAssets(string name, Type type) { var o = LoadAsset(name, type); return o == null ? new Object[0] : new[] { o }; }
        /// <summary>
        /// Names come back as the bundle file lists them; Unity gives lowercase asset paths.
        /// </summary>
        public string[] GetAllAssetNames() { return m_bodies.Keys.ToArray(); }
        /// <summary>
        /// Does nothing: the bundle stays loadable and its built objects are kept, whereas Unity
        /// unloads the bundle and, with true, destroys the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string m_method;
        WebFetch m_fetch;

        UnityWebRequest(string url, string method) { this.url = url; m_method = method; }
        public string url { get; set; }
        public bool isDone => m_fetch != null && m_fetch.done;
        public string error => m_fetch?.error;
        public long responseCode => m_fetch?.status ?? 0;
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, "HEAD"); }
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            m_fetch = new WebFetch(m_method, url, null, null, operation.Complete);
            return operation;
        }
        public string GetResponseHeader(string name) { return m_fetch?.Header(name); }
        public void Dispose() { m_fetch?.Abort(); }
    }
}
