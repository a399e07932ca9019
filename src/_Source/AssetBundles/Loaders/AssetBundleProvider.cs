/*
 * Resolves an asset by id either from a copy bundled in Resources or from a remote asset bundle,
 * choosing for each request by comparing the versions of the local and remote bundle data.
 * Subclasses supply the id-to-data lookups and the path and error format strings.
 * InitializeInternal must run after injection and before any GetAsset call, since it reads the
 * asset bundle configuration and points the loader at the static files server's base URL. GetAsset
 * always returns a promise: one already resolved for local assets, or the loader's promise for
 * remote ones.
 */
using System;
using BoardKings.Logs;
using BoardKings.Types;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using BoardKings.Game.Configuration;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.AssetBundles.Loaders
{
    public abstract class AssetBundleProvider<TBundleObject, TBundleData, TAssetIdType, TAssetBundleLoader> :
        IAssetGetter<TBundleObject, TAssetIdType>
        where TBundleObject : UnityEngine.Object
        where TBundleData : AssetBundleData<TAssetIdType>
        where TAssetBundleLoader: IAssetBundleLoader<TBundleObject, TBundleData>, new()
        where TAssetIdType : IConvertible, IComparable
    {
        private const string EDITOR_LOCAL_FAIL_GET = "EDITOR LOCAL FAIL GET";

        protected AssetBundleConfiguration _assetBundleConfiguration;
        /// <summary>
        /// The loader is created once per provider through its parameterless constructor and is
        /// shared by every request.
        /// </summary>
        protected readonly TAssetBundleLoader _loader = new TAssetBundleLoader();

        protected IJellyLogger _logger;
        
        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }
        
        [Inject]
        public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }
        
        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }
        
        [Inject]
        public IAssetBundleService AssetBundleService { get; private set; }
        
        protected abstract bool UseLocalBundlesForDevelopment { get; }
        protected abstract string LocalPathFormat { get; }
        protected abstract string LocalErrorFormat { get; }
        protected abstract string RemoteErrorFormat { get; }

        protected abstract TBundleData GetRemoteData(TAssetIdType assetId);

        protected abstract TBundleData GeLocalData(TAssetIdType assetId);

        public virtual void InitializeInternal()
        {
            _assetBundleConfiguration = ConfigurationManager.GetConfiguration<AssetBundleConfiguration>();
            
            // The loader has to be given this base URL before the remote path calls
            // GetAssetBundlePromise.
            _loader.Initialize(ConfigurationManager.GetConfiguration<StaticFilesServerConfiguration>().AssetBundleBaseUrl);
        }
        
        public virtual IPromise<TBundleObject> GetAsset(TAssetIdType assetId)
        {
            return GetAssetInternalPromise(assetId);
        }

        protected virtual IPromise<TBundleObject> GetAssetInternalPromise(TAssetIdType assetId)
        {
            if (ShouldUseLocalAsset(assetId))
            {
                // Local assets load synchronously, so the promise is already resolved. If the
                // Resources lookup finds nothing, the error is logged and the promise still
                // resolves, with null rather than a rejection.
                return Promise<TBundleObject>.Resolved(GetLocalAssetBundle(assetId));
            }
            return GetAssetBundleInternalRemotePromise(assetId);
        }

        protected virtual TBundleObject GetLocalAssetBundle(TAssetIdType assetId)
        {
            // LocalPathFormat receives the asset id as its {0} argument. For example, a format of
            // "Boards/{0}" with id 5 loads "Boards/5".
            var localObject = Resources.Load<TBundleObject>(string.Format(LocalPathFormat, assetId));
            if (localObject == null)
            {
                _logger.Log(string.Format(LocalErrorFormat, assetId), LogLevelType.Error);
            }

            return localObject;
        }

        protected virtual bool ShouldUseLocalAsset(TAssetIdType assetId)
        {
            TBundleData remoteData = GetRemoteData(assetId);
            TBundleData localData = GeLocalData(assetId);
            bool remoteDataNull = remoteData == null;
            bool localDataNotNull = localData != null;
            
            // Local wins when there is no remote data but local data exists, or when both exist
            // and the local Version is at least the remote one. For example, local 3 against
            // remote 3 stays local, while local 2 against remote 3 goes remote. With no local data
            // the result is false. The && short-circuit keeps remoteData.Version from being read
            // when remoteData is null.
            return remoteDataNull && localDataNotNull || localDataNotNull && localData.Version >= remoteData.Version;
        }
        
        protected virtual IPromise<TBundleObject> GetAssetBundleInternalRemotePromise(TAssetIdType assetId)
        {
            TBundleData bundleData = GetRemoteData(assetId);
            
            // Missing remote data becomes a rejected promise whose message is the formatted
            // RemoteErrorFormat text, and that text is also logged as an error.
            if (bundleData == null)
            {
                string rejectReason = string.Format(RemoteErrorFormat, assetId);
                _logger.Log(rejectReason, LogLevelType.Error);
                return Promise<TBundleObject>.Rejected(new Exception(rejectReason));
            }
            
            return _loader.GetAssetBundlePromise(bundleData);
        }
    }
}
