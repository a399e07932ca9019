/*
 * Downloads sticker-book asset bundles through DLC managers: one manager for album bundles and a
 * pool of three for sticker bundles, used in turn. Each bundle id gets one cached promise, created
 * before the download starts so that concurrent requests share it. A rejected promise is evicted
 * so the next request retries. Bundles that load are recorded in per-kind lists, so the reset
 * methods can unload them and dispose the managers. The class also serves as the managers' URL
 * builder, and every bundle is placed under its album's folder.
 */
using System;
using System.Collections.Generic;
using RSG;
using UnityEngine;
using BoardKings.Utils;
using MideRel.DownloadableContent.Interfaces;
using BoardKings.AssetBundles;
using BoardKings.Utils.Web;
using MideRel.DownloadableContent.Data;
using MideRel.DownloadableContent;
using BoardKings.DownloadingStats;
using BoardKings.Utils.RSGPromiseExtensions;

namespace BoardKings.StickerSystem
{
    public class StickerBookBundleDownloader : IDlcUrlBuilder
    {
        /// <summary>
        /// Size of the sticker downloader pool that NextStickerDownloader cycles through.
        /// </summary>
        private const int STICKER_DOWNLOADERS_AMOUNT = 3;
        /// <summary>
        /// Timeouts passed into BundleDownloadParams; album bundles get twice the sticker
        /// allowance.
        /// </summary>
        private const float ALBUM_TIMEOUT = 20f;
        private const float STICKER_TIMEOUT = 10f;
        /// <summary>
        /// Example: base "B", platform "P" and album bundle "X" give "B/P/StickerBooks/X_Book/".
        /// </summary>
        private const string BUNDLE_ROOT_URL_FORMAT = "{0}/{1}/StickerBooks/{2}_Book/";
        private const string BUNDLE_ERROR_FORMAT = "Error for bundle {0}, {1}";

        IDlcManager _albumDownloader;
        IDlcManager[] _stickerDownloaders;

        int _stickerDownloadeIndex;
        string _assetBundleBaseUrl;

        /// <summary>
        /// Only bundles that loaded are added, so a reset never touches a failed download.
        /// </summary>
        List<AssetBundle> _stickerBundlesToReset = new List<AssetBundle>();
        List<AssetBundle> _albumBundlesToReset = new List<AssetBundle>();

        /// <summary>
        /// Keyed by bundle id. An entry lives from the start of its download until a reset or until
        /// that download fails.
        /// </summary>
        Dictionary<string, Promise<AssetBundle>> _albumBundlesCache = new Dictionary<string, Promise<AssetBundle>>();
        Dictionary<string, Promise<AssetBundle>> _stickerBundlesCache = new Dictionary<string, Promise<AssetBundle>>();

        public StickerBookBundleDownloader(string assetBundleBaseUrl)
        {
            _albumDownloader = new DlcManager(this, ContentType.StickerBook);
            _stickerDownloaders = new IDlcManager[STICKER_DOWNLOADERS_AMOUNT];
            for (int i = 0; i < STICKER_DOWNLOADERS_AMOUNT; i++)
            {
                _stickerDownloaders[i] = new DlcManager(this, ContentType.StickerBook);
            }

            _stickerDownloadeIndex = 0;
            _assetBundleBaseUrl = assetBundleBaseUrl;
        }

        IDlcManager NextStickerDownloader
        {
            get
            {
                // Round robin: the index goes 0, 1, 2 and then wraps back to 0, spreading sticker
                // downloads over the pool.
                var manager = _stickerDownloaders[_stickerDownloadeIndex];
                _stickerDownloadeIndex = (_stickerDownloadeIndex + 1) % _stickerDownloaders.Length;
                return manager;
            }
        }

        public IPromise<UnityEngine.AssetBundle> GetAlbumAssetBundle(BundleData bundleData)
        {
            Promise<AssetBundle> promise;
            if (!_albumBundlesCache.TryGetValue(bundleData.Id, out promise))
            {
                promise = new Promise<AssetBundle>();

                // Album bundles use their own id as the folder name.
                var downloadParams = CreateBundleDownloadParams(bundleData, bundleData.Id, ALBUM_TIMEOUT);
                // Cached before the download starts, so a second request made while it is in
                // flight returns this same promise.
                _albumBundlesCache.Add(bundleData.Id, promise);

                _albumDownloader.GetBundlePackage(downloadParams, (package) => {
                    HandleAlbumDlcPackageDownload(package, bundleData, promise);
                },
                false);
            }

            return promise;
        }

        public IPromise<AssetBundle> GetStickerAssetBundle(BundleData bundleData, string albumBundleId)
        {
            Promise<AssetBundle> promise;
            if (!_stickerBundlesCache.TryGetValue(bundleData.Id, out promise))
            {
                promise = new Promise<AssetBundle>();
                // Stickers use the album's bundle id for the folder, so each sticker bundle is
                // fetched from under its album's path.
                var downloadParams = CreateBundleDownloadParams(bundleData, albumBundleId, STICKER_TIMEOUT);
                _stickerBundlesCache.Add(bundleData.Id, promise);

                NextStickerDownloader.GetBundlePackage(downloadParams, (package) => {
                    HandleStickerDlcPackageDownload(package, bundleData, promise);
                }, 
                false);
            }

            return promise;
        }

        public void ResetStickers()
        {
            _stickerBundlesCache.Clear();
            if(_stickerBundlesToReset == null)
            {
                return;
            }

            foreach (var assetBundle in _stickerBundlesToReset)
            {
                // Unload(true) also destroys assets already loaded from the bundle, so objects
                // taken from it stop being usable.
                assetBundle.Unload(true);
            }
            _stickerBundlesToReset.Clear();

            foreach (var stickerDownloader in _stickerDownloaders)
            {
                stickerDownloader.Dispose();
            }
        }

        public void ResetAlbums()
        {
            _albumBundlesCache.Clear();
            if (_albumBundlesToReset == null)
            {
                return;
            }

            foreach (var assetBundle in _albumBundlesToReset)
            {
                assetBundle.Unload(true);
            }
            _albumBundlesToReset.Clear();

            _albumDownloader.Dispose();
        }

        void HandleStickerDlcPackageDownload(BundlePackage package, BundleData bundleData, Promise<AssetBundle> promise)
        {
            HandleDlcPackageDownload(package, bundleData, promise, _stickerBundlesToReset);
            Promise<AssetBundle> cached;
            // Evicts only if the cache still holds this exact promise. After a reset and a new
            // request, the entry belongs to a newer download and must stay.
            if (promise.CurState == PromiseState.Rejected && _stickerBundlesCache.TryGetValue(bundleData.Id, out cached) && cached == promise)
            {
                _stickerBundlesCache.Remove(bundleData.Id);
            }
        }

        void HandleAlbumDlcPackageDownload(BundlePackage package, BundleData bundleData, Promise<AssetBundle> promise)
        {
            HandleDlcPackageDownload(package, bundleData, promise, _albumBundlesToReset);
            Promise<AssetBundle> cached;
            // Same eviction rule as for sticker bundles, applied to the album cache.
            if (promise.CurState == PromiseState.Rejected && _albumBundlesCache.TryGetValue(bundleData.Id, out cached) && cached == promise)
            {
                _albumBundlesCache.Remove(bundleData.Id);
            }
        }

        void HandleDlcPackageDownload(BundlePackage package, BundleData bundleData, Promise<AssetBundle> promise, List<AssetBundle> bundlesToReset)
        {
            // A timeout, a non-empty error text or a missing bundle each count as failure. The
            // message includes whatever package.Error holds.
            if (package.IsTimedout || !string.IsNullOrEmpty(package.Error) || package.AssetBundle == null)
            {
                var errorMessage = string.Format(BUNDLE_ERROR_FORMAT, bundleData.Id, package.Error);
                promise.RejectWithGenericException(errorMessage);
                return;
            }

            promise.Resolve(package.AssetBundle);
            // Recorded only after a successful resolve, so the matching reset method can unload
            // it.
            bundlesToReset.Add(package.AssetBundle);
        }

        public string BuildUrl(string serverUrl, string bundleName, int bundleVersion)
        {
            // The bundle version is not part of the URL; only the server URL and the bundle name
            // are joined.
            return UrlUtils.CombineUriToString(serverUrl, bundleName);
        }

        private BundleDownloadParams CreateBundleDownloadParams(BundleData bundleData, string albumBundleId, float timeout)
        {
            var baseUrl = string.Format(BUNDLE_ROOT_URL_FORMAT, _assetBundleBaseUrl, BKPlatformUtils.GetPlatform(), albumBundleId);

            // The bundle id is lowercased for the file name, while the folder keeps the album
            // bundle id as given.
            return new BundleDownloadParams(
                baseUrl,
                bundleData.Id.ToLower(),
                bundleData.Version,
                timeout,
                0u,
                false);
        }
    }
}
