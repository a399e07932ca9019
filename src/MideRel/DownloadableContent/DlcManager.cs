/*
 * Downloads asset bundles with one coroutine per request on a shared helper object, and numbers
 * each request with a rising id. A download builds its URL through IDlcUrlBuilder and polls a WWW
 * until it is done or times out, retrying on a timeout or an error. It then creates a package of
 * the requested type and loads the package's [BundleMember] properties from the bundle. A bundle
 * that downloads successfully is recorded in a cache set. Dispose stops the coroutines that are
 * still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BoardKings.DownloadingStats;
using MideRel.DownloadableContent.Data;
using MideRel.DownloadableContent.EventArguments;
using MideRel.DownloadableContent.Interfaces;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.DownloadableContent
{
    /// <summary>
    /// Downloads asset bundles (url from the IDlcUrlBuilder), with a timeout and retries, and hands each request's
    /// package to its callback; a package's [BundleMember] properties are loaded from the bundle by name.
    /// </summary>
    public class DlcManager : IDlcManager
    {
        /// <summary>
        /// Used when a request's own TimeoutSecs is zero or negative.
        /// </summary>
        private const float DEFAULT_TIMEOUT_SECS = 30f;

        private readonly IDlcUrlBuilder _urlBuilder;
        /// <summary>
        /// Each id is set to 0 when requested and to 1 when finished, whether the download
        /// succeeded or not; entries are removed only by Dispose.
        /// </summary>
        private readonly Dictionary<int, float> _progressByRequestId = new Dictionary<int, float>();
        /// <summary>
        /// Keys from GetCacheKey for bundles that downloaded successfully. Requests do not consult
        /// this set, so a cached key is still downloaded again.
        /// </summary>
        private readonly HashSet<string> _cachedBundles = new HashSet<string>();
        /// <summary>
        /// Coroutine handles kept so that Dispose can stop them; finished ones stay in the list
        /// until then.
        /// </summary>
        private readonly List<Coroutine> _downloads = new List<Coroutine>();
        /// <summary>
        /// Incremented before use, so the first id is 1.
        /// </summary>
        private int _lastRequestId;

        public DlcManager(IDlcUrlBuilder urlBuilder, ContentType contentType = ContentType.Default)
        {
            ArgumentValidator.AssertNotNull(urlBuilder, "urlBuilder");
            _urlBuilder = urlBuilder;
            ContentType = contentType;
            RequestTimeoutSecs = DEFAULT_TIMEOUT_SECS;
        }

        public event Action<DownloadProgressEventArgs> ProgressUpdatedEvent;

        public event Action<BundleDownloadedEventArgs> BundleDownloadedEvent;

        public ContentType ContentType { get; private set; }

        public float RequestTimeoutSecs { get; set; }

        /// <summary>
        /// Compared with the attempt count after each attempt: 0, the default, allows a single
        /// attempt, and 2 allows up to three attempts.
        /// </summary>
        public float MaxRetryCount { get; set; }

        /// <summary>
        /// True only for bundles this instance downloaded successfully, matched by URL, name and
        /// version.
        /// </summary>
        public bool IsBundleCached(BundleDownloadParams bundleData)
        {
            return _cachedBundles.Contains(GetCacheKey(bundleData));
        }

        public int GetBundlePackage(BundleDownloadParams downloadParams, Action<BundlePackage> callback, bool isPriorityQueue = false)
        {
            return GetBundlePackage<BundlePackage>(downloadParams, callback, isPriorityQueue);
        }

        public int GetBundlePackage<T>(BundleDownloadParams downloadParams, Action<T> callback, bool isPriorityQueue = false) where T : AbstractBundlePackage
        {
            int requestId = ++_lastRequestId;
            // Set before the coroutine starts, so the id is known to GetProgressByRequestId at
            // once.
            _progressByRequestId[requestId] = 0f;
            _downloads.Add(JBMonoHelper.HelperGameObject.StartCoroutine(Download(requestId, downloadParams, callback)));
            return requestId;
        }

        public IList<int> DownloadBundlesOfType<T>(IEnumerable<BundleDownloadParams> downloadRequests) where T : AbstractBundlePackage
        {
            List<int> requestIds = new List<int>();
            foreach (BundleDownloadParams downloadParams in downloadRequests)
            {
                // No callback is passed, so callers learn of completion only through the progress
                // and downloaded events, and each package is dropped.
                requestIds.Add(GetBundlePackage<T>(downloadParams, null));
            }
            return requestIds;
        }

        public float GetProgressByRequestId(int requestId)
        {
            float progress;
            // Unknown ids, and ids cleared by Dispose, read as 0.
            return _progressByRequestId.TryGetValue(requestId, out progress) ? progress : 0f;
        }

        /// <summary>
        /// Stops the downloads in progress; their callbacks are not called.
        /// </summary>
        public void Dispose()
        {
            foreach (Coroutine download in _downloads)
            {
                if (download != null)
                {
                    JBMonoHelper.HelperGameObject.StopCoroutine(download);
                }
            }
            _downloads.Clear();
            // Later progress queries for these ids return 0; the cache set is kept.
            _progressByRequestId.Clear();
        }

        private IEnumerator Download<T>(int requestId, BundleDownloadParams downloadParams, Action<T> callback) where T : AbstractBundlePackage
        {
            string url = _urlBuilder.BuildUrl(downloadParams.Url, downloadParams.BundleName, downloadParams.BundleVersion);
            // Example: a TimeoutSecs of 10 gives a 10 s timeout; a value of 0 falls back to
            // RequestTimeoutSecs, which is 30 unless changed.
            float timeout = downloadParams.TimeoutSecs > 0f ? downloadParams.TimeoutSecs : RequestTimeoutSecs;
            WWW request;
            bool isTimedout;
            int attempt = 0;
            do
            {
                // Each attempt starts a fresh request and a fresh timer.
                request = new WWW(url);
                // Real time is used, so a scaled or paused game clock does not stretch the
                // timeout.
                float startTime = Time.realtimeSinceStartup;
                isTimedout = false;
                while (!request.isDone)
                {
                    // The check runs once per frame, so a timeout can overrun by up to one frame.
                    if (Time.realtimeSinceStartup - startTime > timeout)
                    {
                        isTimedout = true;
                        break;
                    }
                    yield return null;
                }
                // The loop repeats while the last attempt timed out or reported an error and the
                // attempts made do not exceed MaxRetryCount.
                attempt++;
            } while ((isTimedout || !string.IsNullOrEmpty(request.error)) && attempt <= MaxRetryCount);

            // T needs a public parameterless constructor. The package is created even on failure,
            // so a failed download still yields a package with its error and timeout flag set.
            T package = (T)Activator.CreateInstance(typeof(T));
            package.IsTimedout = isTimedout;
            package.Error = isTimedout ? "timed out: " + url : request.error;
            // Only a successful last attempt gets a bundle, member loading and a cache entry.
            if (!isTimedout && string.IsNullOrEmpty(request.error))
            {
                package.AssetBundle = request.assetBundle;
                LoadBundleMembers(package);
                _cachedBundles.Add(GetCacheKey(downloadParams));
            }
            request.Dispose();

            // Progress goes straight from 0 to 1 with no intermediate values.
            _progressByRequestId[requestId] = 1f;
            if (ProgressUpdatedEvent != null)
            {
                ProgressUpdatedEvent(new DownloadProgressEventArgs(requestId, 1f));
            }
            // The callback runs after the progress event and before BundleDownloadedEvent, so
            // handlers of the downloaded event already see what the callback did.
            if (callback != null)
            {
                callback(package);
            }
            if (BundleDownloadedEvent != null)
            {
                BundleDownloadedEvent(new BundleDownloadedEventArgs(requestId));
            }
        }

        /// <summary>
        /// Fills each writable public property marked [BundleMember] with the bundle asset named by
        /// the attribute. Missing assets and assets of the wrong type are skipped.
        /// </summary>
        private static void LoadBundleMembers(AbstractBundlePackage package)
        {
            if (package.AssetBundle == null)
            {
                return;
            }
            foreach (PropertyInfo property in package.GetType().GetProperties())
            {
                var member = (BundleMemberAttribute)Attribute.GetCustomAttribute(property, typeof(BundleMemberAttribute));
                if (member != null && property.CanWrite)
                {
                    UnityEngine.Object asset = package.AssetBundle.LoadAsset(member.Name);
                    // Example: a Texture2D property whose named asset is a GameObject stays unset.
                    if (asset != null && property.PropertyType.IsInstanceOfType(asset))
                    {
                        property.SetValue(package, asset, null);
                    }
                }
            }
        }

        private static string GetCacheKey(BundleDownloadParams bundleData)
        {
            // Example: URL "base", bundle name "tiles" and version 3 give "base/tiles#3".
            return bundleData.Url + "/" + bundleData.BundleName + "#" + bundleData.BundleVersion;
        }
    }
}
