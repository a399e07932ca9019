/*
 * Downloads landmark asset bundles, first making sure a shared "landmarks_common" bundle has been
 * fetched. GetAssetBundlePromise waits on the common bundle's promise, then hands the requested
 * landmark to the base loader and relays that result or error to the promise it returned. The
 * common download starts at most once while its promise is cached in _commonPromise. A failure
 * clears that cache so the next request tries again, and Reset clears it as well. Bundle URLs are
 * built from the base URL plus the platform name, and _assetName is taken from each landmark
 * package as it is handled.
 */
using System;
using MideRel.DownloadableContent.Data;
using MideRel.Logs;
using RSG;
using UnityEngine;
using BoardKings.AssetBundles.Loaders;
using BoardKings.Landmarks.Data;
using BoardKings.Utils;

namespace BoardKings.Building.BuildingLoader {
    public class LandmarkLoader : AssetBundleLoader<GameObject,LandmarkBundleData, int> {
        /// <summary>
        /// Filled with the base URL and the platform: a base B and platform P give
        /// "B/P/Landmarks/".
        /// </summary>
        private const string BUNDLE_ROOT_URL_FORMAT = "{0}/{1}/Landmarks/";
        private const string BUNDLE_COMMON_ERROR_FORMAT = "Error for suppling common bundle {0}, {1}";

        private const string COMMON_BUNDLE_NAME = "landmarks_common";

        private int _landmarksCommonVersion;
        private IPromise<BundlePackage> _commonPromise;

        /// <summary>
        /// Holds the lower-cased bundle name of the landmark package handled most recently;
        /// AssetName returns null until the first package arrives.
        /// </summary>
        private string _assetName;

        public void Initialize(string assetBundleBaseUrl, int commonVersion) {
            _landmarksCommonVersion = commonVersion;
            base.Initialize(assetBundleBaseUrl);
        }

        public override string AssetName {
            get {return _assetName;}
        }

        public override string UrlFormat {
            get {return BUNDLE_ROOT_URL_FORMAT;}
        }

        public override DownloadingStats.ContentType ContentType {
            get { return DownloadingStats.ContentType.Landmark; }
        }

        public override void Reset() {
            base.Reset();
            _commonPromise = null;
        }

        public override IPromise<GameObject> GetAssetBundlePromise(LandmarkBundleData bundleAssetData) {
            var promise = new Promise<GameObject>();

            //Get common bundle, apply to loader to make sure it is available.
            GetCommonBundlePromise().Then(package => {
                base.GetAssetBundlePromise(bundleAssetData).Then(asset=>{
                    promise.Resolve(asset);
                })
                .Catch(e => {promise.Reject(e);});
            }).Catch(e=>{promise.Reject(e);});
            
            return promise;
        }

        /// <summary>
        /// For landmarks, we want all share to be loaded. Call load once, keep loading parameter returned from load call.
        /// </summary>
        private IPromise<BundlePackage> GetCommonBundlePromise() {
            // The same promise is reused while the download is pending and after it succeeds, so
            // every caller waits on one download.
            if(_commonPromise!=null) {
                return _commonPromise;
            }

            var promise = new Promise<BundlePackage>();
            // Cached before the download is requested, so callers that arrive in the meantime
            // share this promise.
            _commonPromise = promise;

            var bundleParams = CreateCommonDownloadParams();
       
            _dlcManager.GetBundlePackage(bundleParams, (package)=>{
                // A timeout, a non-empty error message or a missing bundle each count as failure.
                if(package.IsTimedout || !string.IsNullOrEmpty(package.Error) || package.AssetBundle == null) {
                    var error = string.Format(BUNDLE_COMMON_ERROR_FORMAT, bundleParams.BundleName, package.Error);
                    JellyLogger.Log(error, LogLevelType.Error);
                    // Cleared before rejecting, so the next request starts a fresh download
                    // instead of getting this rejected promise again.
                    _commonPromise = null;
                    promise.Reject(new Exception(error));
                    return;
                }

                //keep a reference to bundle to call reset during logout
                _bundlesToReset.Add(package.AssetBundle);

                promise.Resolve(package);
            },false);

            return promise;
        }

        /// <summary>
        /// Internal function just to make sure common package is available.
        /// </summary>
        /// <param name="bundleData"></param>
        private IPromise<GameObject> SetupLandmarkLoading(LandmarkBundleData bundleData) {
            var promise=new Promise<GameObject>();

            _commonPromise.Then(commonPackage=>{
                GetBundleAssetRemotePromise(bundleData).Then(landmark=>{
                    promise.Resolve(landmark);
                }).Catch(e=>{promise.Reject(e);});
            }).Catch(e=>{
                promise.Reject(e);
            });

            return promise;
        }

        protected override void HandleDlcPackageDownload(BundlePackage package, LandmarkBundleData bundleAssetData, Promise<GameObject> promise)
        {
            // The lower-cased bundle name is stored before the base handler runs, so AssetName
            // already returns it during that call.
            _assetName = bundleAssetData.AssetBundleName.ToLower();
            base.HandleDlcPackageDownload(package, bundleAssetData, promise);
        }

        protected override void HandleBundleAssetLoadedInternal(GameObject bundleAsset)
        {
            // Intentionally left empty
        }

        private BundleDownloadParams CreateCommonDownloadParams() {
            var bundleName = COMMON_BUNDLE_NAME.ToLower();
            var url = string.Format(BUNDLE_ROOT_URL_FORMAT, _assetBundleBaseUrl, BKPlatformUtils.GetPlatform());

            // The common bundle uses the version passed to Initialize, not any per-landmark
            // version.
            return new BundleDownloadParams(url, bundleName, _landmarksCommonVersion);
        }
    }
}
