/*
 * Generic base for downloading one kind of asset bundle and loading a single named asset from it.
 * Initialize stores the base URL and creates the download manager once. It must run before any
 * request, because requests use both. GetAssetBundlePromise caches one promise per bundle ID, so
 * repeated or overlapping requests share one download and all get the same resolved or rejected
 * result. Downloaded bundles stay loaded until Reset unloads them and clears the cache.
 */
using BoardKings.Utils;
using BoardKings.Utils.Web;
using MideRel.DownloadableContent;
using MideRel.DownloadableContent.Data;
using MideRel.DownloadableContent.Interfaces;
using MideRel.Extensions;
using RSG;
using BoardKings.Utils.RSGPromiseExtensions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.AssetBundles.Loaders
{
    public abstract class AssetBundleLoader<TBundleObject, TBundleData, TAssetIdType> : IDlcUrlBuilder, IAssetBundleLoader<TBundleObject, TBundleData>
        where TBundleObject : UnityEngine.Object
        where TBundleData : AssetBundleData<TAssetIdType>
        where TAssetIdType : IConvertible, IComparable
    {
        protected const string BUNDLE_ERROR_FORMAT = "Error for bundle {0}, {1}";

        protected List<AssetBundle> _bundlesToReset = new List<AssetBundle>();
        /// <summary>
        /// A promise is cached as soon as it is created, before it settles. A rejected promise
        /// stays cached as well, so a failed bundle is not requested again until Reset.
        /// </summary>
        protected Dictionary<TAssetIdType, IPromise<TBundleObject>> _bundleCache = new Dictionary<TAssetIdType, IPromise<TBundleObject>>();

        protected IDlcManager _dlcManager;
        protected string _assetBundleBaseUrl;

        public abstract string AssetName { get; }
        public abstract string UrlFormat { get; }
        public abstract DownloadingStats.ContentType ContentType { get; }

        public virtual void Initialize(string assetBundleBaseUrl)
        {
            // A null or empty URL leaves the previous URL and manager in place.
            if (assetBundleBaseUrl.IsNullOrEmpty())
            {
                return;
            }

            // Check if the version of AB has been changed after the server data
            // parsing done later. If not the AB data will be reinitialized that
            // can cause errors.
            if (assetBundleBaseUrl == _assetBundleBaseUrl)
            {
                return;
            }

            // The manager is built only once, with this loader as its URL builder, and is reused
            // after later URL changes.
            if (_dlcManager == null)
            {
                _dlcManager = new DlcManager(this, ContentType);
            }

            _assetBundleBaseUrl = assetBundleBaseUrl;
        }

        /// <summary>
        /// Joins the server URL and bundle name into one URI string; subclasses can override this
        /// to build the URL differently.
        /// </summary>
        public virtual string BuildUrl(string serverUrl, string bundleName, int bundleVersion)
        {
            return UrlUtils.CombineUriToString(serverUrl, bundleName);
        }

        public virtual IPromise<TBundleObject> GetAssetBundlePromise(TBundleData assetBundleData)
        {
            IPromise<TBundleObject> promise;
            // The lookup uses only the ID, so two records with the same ID but different versions
            // share whichever promise was created first.
            if (!_bundleCache.TryGetValue(assetBundleData.Id, out promise))
            {
                promise = GetBundleAssetRemotePromise(assetBundleData);
                _bundleCache.Add(assetBundleData.Id, promise);
            }

            return promise;
        }

        /// <summary>
        /// Unload(true) also destroys objects already loaded from each bundle. Clearing the cache
        /// afterwards makes the next request download again.
        /// </summary>
        public virtual void Reset()
        {
            if (_bundlesToReset == null)
            {
                return;
            }

            foreach (var loadedBundle in _bundlesToReset)
            {
                loadedBundle.Unload(true);
            }

            _bundlesToReset.Clear();
            _bundleCache.Clear();

            return;
        }

        /// <summary>
        /// The returned promise is settled later, when the download manager invokes the callback
        /// that leads to HandleDlcPackageDownload.
        /// </summary>
        protected IPromise<TBundleObject> GetBundleAssetRemotePromise(TBundleData assetBundleData)
        {
            var promise               = new Promise<TBundleObject>();
            var bundleDownloadParams  = CreateBundleDownloadParams(assetBundleData);
                
            _dlcManager.GetBundlePackage(bundleDownloadParams,
                (BundlePackage package) =>
                {
                    HandleDlcPackageDownload(package, assetBundleData, promise);
                },
                false);

            return promise;
        }

        protected virtual BundleDownloadParams CreateBundleDownloadParams(TBundleData assetBundleData)
        {
            // UrlFormat receives the base URL as {0} and the platform as {1}; for example, the
            // format "{0}/{1}/x" with base b and platform p gives "b/p/x".
            var bundleUrl = string.Format(UrlFormat, _assetBundleBaseUrl, BKPlatformUtils.GetPlatform());
            var bundleDownloadParams = new BundleDownloadParams(
                bundleUrl, 
                assetBundleData.Name.ToLower(), 
                assetBundleData.Version, 
                -1f);
            return bundleDownloadParams;
        }

        /// <summary>
        /// This hook runs with the loaded asset just before the promise resolves and does nothing
        /// by default. The argument can be null.
        /// </summary>
        protected virtual void HandleBundleAssetLoadedInternal(TBundleObject assetBundle)
        {
            
        }

        protected virtual void HandleDlcPackageDownload(BundlePackage package, TBundleData assetBundleData, Promise<TBundleObject> promise)
        {
            // A timeout, any error text or a missing bundle rejects the promise with a message
            // naming the bundle ID and the error.
            if (package.IsTimedout || !string.IsNullOrEmpty(package.Error) || package.AssetBundle == null)
            {
                var errorString = string.Format(BUNDLE_ERROR_FORMAT, assetBundleData.Id.ToString(), package.Error);
                promise.RejectWithGenericException(errorString);
            }
            else
            {
                var asset       = package.AssetBundle.LoadAsset(AssetName);
                // The "as" cast yields null when the asset is absent or of another type, and the
                // promise still resolves, with null.
                var prefab      = asset as TBundleObject;

                HandleBundleAssetLoadedInternal(prefab);
                promise.Resolve(prefab);

                // A bundle is tracked only on success, so Reset unloads only the bundles that
                // downloaded successfully.
                _bundlesToReset.Add(package.AssetBundle);
            }
        }
    }
}
