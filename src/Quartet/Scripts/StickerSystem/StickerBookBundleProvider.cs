/*
 * Turns bundle ids into loaded assets. Each getter looks up the bundle's manifest entry, asks
 * StickerBookBundleDownloader for the bundle, and loads one fixed-name asset from it
 * asynchronously. All album-level asset kinds come from the same album bundle, each under its own
 * asset name. Parallax and flat assets come from a per-sticker bundle. The downloader caches
 * bundles by id, so repeated getters for one album share a single download; this class keeps no
 * asset cache of its own.
 */
using System;
using BoardKings.AssetBundles;
using BoardKings.Utils;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using UnityEngine;
using BoardKings.Game.Configuration;
using BoardKings.Stickerbook.Minigames;

namespace BoardKings.StickerSystem
{
    public class StickerBookBundleProvider
    {
        const string LOAD_ERROR = "Can't load {0} asset from Asset Bundle {1}";

        /// <summary>
        /// Kept by reference and searched on every getter call; no lookup result is stored here.
        /// </summary>
        BKAssetBundleManifest _remoteManifest;

        StickerBookBundleDownloader _downloader;

        public StickerBookBundleProvider(BKAssetBundleManifest remoteManifest, IConfigurationManager configurationManager)
        {
            _remoteManifest = remoteManifest;

            // The base URL is read once and copied into the downloader. Later configuration
            // changes do not reach it.
            var staticFilesConfig = configurationManager.GetConfiguration<StaticFilesServerConfiguration>();
            var assetBundleBaseUrl = staticFilesConfig.AssetBundleBaseUrl;

            _downloader = new StickerBookBundleDownloader(assetBundleBaseUrl);
        }

        public void PrewarmAlbumBundle(string bundleId)
        {
            var bundleData = GetAlbumBundleData(bundleId);
            // The returned promise is dropped, but the download still runs and stays in the
            // downloader's cache for later getters.
            _downloader.GetAlbumAssetBundle(bundleData);
        }

        public void PrewarmStickerBundle(string stickerId, string bundleId)
        {
            // The sticker id itself is the sticker bundle id; the album bundle id only picks the
            // download folder.
            var bundleData = GetStickerBundleData(stickerId);
            _downloader.GetStickerAssetBundle(bundleData, bundleId);
        }

        public IPromise<StickerAlbumBookAssets> GetAlbumBookAssets(string albumBundleId)
        {
            var bundleData = GetAlbumBundleData(albumBundleId);

            var bundlePromise = _downloader.GetAlbumAssetBundle(bundleData);
            // "book" is the asset name inside the album bundle. The getters below differ only in
            // asset type and name.
            return ResolveAssetBundle<StickerAlbumBookAssets>(bundlePromise, "book");
        }

        public IPromise<StickerAlbumSelectionAssets> GetAlbumSelectionAssets(string albumBundleId)
        {
            var bundleData = GetAlbumBundleData(albumBundleId);

            var bundlePromise = _downloader.GetAlbumAssetBundle(bundleData);
            return ResolveAssetBundle<StickerAlbumSelectionAssets>(bundlePromise, "selection");
        }

        public IPromise<StickerAlbumSetAssets> GetAlbumSetAssets(string albumBundleId)
        {
            var bundleData = GetAlbumBundleData(albumBundleId);

            var bundlePromise = _downloader.GetAlbumAssetBundle(bundleData);
            return ResolveAssetBundle<StickerAlbumSetAssets>(bundlePromise, "sets");
        }

        public IPromise<StickerAlbumStickerAssets> GetAlbumStickerAssets(string albumBundleId)
        {
            var bundleData = GetAlbumBundleData(albumBundleId);

            var bundlePromise = _downloader.GetAlbumAssetBundle(bundleData);
            return ResolveAssetBundle<StickerAlbumStickerAssets>(bundlePromise, "generalsticker");
        }

        public IPromise<StickerAlbumPackAssets> GetAlbumPackAssets(string albumBundleId)
        {
            var bundleData = GetAlbumBundleData(albumBundleId);
            var bundlePromise = _downloader.GetAlbumAssetBundle(bundleData);
            return ResolveAssetBundle<StickerAlbumPackAssets>(bundlePromise, "packs");
        }

        public IPromise<StickerAlbumStyleAssets> GetAlbumStyleAssets(string albumBundleId)
        {
            var bundleData = GetAlbumBundleData(albumBundleId);
            var bundlePromise = _downloader.GetAlbumAssetBundle(bundleData);
            return ResolveAssetBundle<StickerAlbumStyleAssets>(bundlePromise, "styles");
        }

        public IPromise<StickerAlbumTutorialAssets> GetAlbumTutorialAssets(string albumBundleId)
        {
            var bundleData = GetAlbumBundleData(albumBundleId);

            var bundlePromise = _downloader.GetAlbumAssetBundle(bundleData);
            return ResolveAssetBundle<StickerAlbumTutorialAssets>(bundlePromise, "tutorial");
        }

        public IPromise<StickerAlbumEndDistributionAssets> GetAlbumEndDistributionAssets(string albumBundleId)
        {
            var bundleData = GetAlbumBundleData(albumBundleId);

            var bundlePromise = _downloader.GetAlbumAssetBundle(bundleData);
            return ResolveAssetBundle<StickerAlbumEndDistributionAssets>(bundlePromise, "enddistribution");
        }

        public IPromise<LuckyStickerMiniGameAssets> GetStickerMiniGameAssets(string albumBundleId)
        {
            var bundleData = GetAlbumBundleData(albumBundleId);

            var bundlePromise = _downloader.GetAlbumAssetBundle(bundleData);
            // Loaded from the album bundle, like the other album-level assets.
            return ResolveAssetBundle<LuckyStickerMiniGameAssets>(bundlePromise, "luckystickerminigameassets");
        }

        public IPromise<StickerParallaxAssets> GetStickerParallax(string stickerBundleId, string albumBundleId)
        {
            var bundleData = GetStickerBundleData(stickerBundleId);

            //Since we are interested in a specific sticker we actually pass the albumBundleId
            var bundlePromise = _downloader.GetStickerAssetBundle(bundleData, albumBundleId);
            // Each sticker has its own bundle, so the parallax and flat getters for one sticker
            // share a single download.
            return ResolveAssetBundle<StickerParallaxAssets>(bundlePromise, "stickerparallax");
        }

        public IPromise<StickerFlatAssets> GetStickerFlat(string stickerBundleId, string albumBundleId)
        {
            var bundleData = GetStickerBundleData(stickerBundleId);

            //Since we are interested in a specific sticker we actually pass the albumBundleId
            var bundlePromise = _downloader.GetStickerAssetBundle(bundleData, albumBundleId);
            return ResolveAssetBundle<StickerFlatAssets>(bundlePromise, "stickerflat");
        }

        public void ResetStickers()
        {
            _downloader.ResetStickers();
        }

        public void ResetAlbums()
        {
            _downloader.ResetAlbums();
        }

        /// <summary>
        /// Resolves the given assetbundle asynchronously
        /// </summary>
        /// <typeparam name="AssetType">The type of the asset to load</typeparam>
        /// <param name="bundlePromise">The promise of the selected asset bundle</param>
        /// <param name="assetName">The name of the asset to load</param>
        /// <returns>The AssetType asset</returns>
        Promise<AssetType> ResolveAssetBundle<AssetType>(IPromise<AssetBundle> bundlePromise, string assetName) where AssetType : UnityEngine.Object
        {
            // A separate promise, so that a missing or wrongly typed asset is reported as a
            // failure even when the bundle itself loaded.
            var assetPromise = new Promise<AssetType>();
            bundlePromise
                .Then(assetBundle => {
                    //load asset async
                    var loadedAssetsRequest = assetBundle.LoadAssetAsync<AssetType>(assetName);
                    // Loading continues after the Then callback returns; the promise settles only
                    // in this completed handler.
                    loadedAssetsRequest.completed += (AsyncOperation operation) => {
                        // The "as" cast yields null when the result is not an AssetType, and that
                        // case is handled like a missing asset.
                        AssetType loadedAsset = loadedAssetsRequest.asset as AssetType;
                        if (loadedAsset.IsNull())
                        {
                            // Example: asset "book" missing from bundle "x" rejects with "Can't
                            // load book asset from Asset Bundle x".
                            string exceptionMessage = String.Format(LOAD_ERROR, assetName, assetBundle.name);
                            Exception e = new Exception(exceptionMessage);
                            assetPromise.Reject(e);
                        }
                        else
                        {
                            assetPromise.Resolve(loadedAsset);
                        }
                    };
                })
                .Catch(e => assetPromise.Reject(e));

            // Every failure is logged here once per call, whether or not the caller adds its own
            // handler.
            assetPromise.Catch(e => {
                JellyLogger.Log(e.ToString(), LogLevelType.Error);
            });

            return assetPromise;
        }

        BundleData GetAlbumBundleData(string albumBundleId)
        {
            // A manifest without a sticker-book list falls through to the default entry below.
            if (_remoteManifest.StickerBookBundles != null)
            {
                foreach (BundleData bundleData in _remoteManifest.StickerBookBundles)
                {
                    if (bundleData.Id == albumBundleId)
                    {
                        return bundleData;
                    }
                }
            }
            // An id that is not in the manifest still downloads: a new entry with Version 0 is
            // returned instead of a failure.
            return new BundleData{Id = albumBundleId, Version = 0};
        }

        BundleData GetStickerBundleData(string stickerBundleId)
        {
            if (_remoteManifest.StickerBundles != null)
            {
                foreach (BundleData bundleData in _remoteManifest.StickerBundles)
                {
                    if (bundleData.Id == stickerBundleId)
                    {
                        return bundleData;
                    }
                }
            }
            // Same fallback for sticker bundles: an unlisted sticker id gets a Version 0 entry.
            return new BundleData{Id = stickerBundleId, Version = 0};
        }
    }
}
