/*
 * Hands out promises for sticker-book assets. It turns an album, set or sticker id into the
 * album's asset bundle name through the sticker book model, then hands the load to a
 * StickerBookBundleProvider. Each asset kind has its own promise cache, so repeated requests for
 * the same id share one promise. A failed promise is dropped so that the next request retries.
 * Initialize must run before any Get or Prewarm call, because it creates the bundle provider and
 * hooks Reset to the context-destroyed signal.
 */
using BoardKings.AssetBundles;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.Stickerbook.Minigames;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardKings.StickerSystem
{

    /// <summary>
    /// Asset provider, which loads the right bundles based on the 
    /// given album and provides the requested assets.
    /// </summary>
    public class StickerBookAssetProvider : IStickerBookAssetProvider
    {
        /// <summary>
        /// Maps an album or sticker id to the promise of its loaded asset. Storing the promise
        /// rather than the asset lets callers that arrive while a load is still pending join that
        /// same load.
        /// </summary>
        private class Cache<T> : Dictionary<string, IPromise<T>> { }

        private const string ERROR_GET_SET_SPECIFIC = "Could not find set {0} in {1} album";
        private const string ERROR_INVALID_ALBUM_ID = "ERROR - Tried to load asset for invalid album id";
        private const string ERROR_INVALID_ALBUM_DATA = "Data for Album {0} does not exist";

        /// <summary>
        /// The four properties below are filled through the [Inject] attribute and must all be set
        /// before Initialize runs, since it reads three of them.
        /// </summary>
        [Inject]
        public IStickerBookModel StickerBookModel { get; private set; }

        [Inject]
        public IAssetBundleService AssetBundleService { get; private set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }
        
        /// <summary>
        /// Null until Initialize runs. The reset methods check for this, but the Get and Prewarm
        /// methods do not.
        /// </summary>
        private StickerBookBundleProvider _bundleProvider;

        /// <summary>
        /// Album-level caches keyed by album id, all cleared together by ResetAlbums.
        /// </summary>
        private Cache<StickerAlbumBookAssets> _coverCache = new Cache<StickerAlbumBookAssets>(); 
        private Cache<StickerAlbumSelectionAssets> _bannerCache = new Cache<StickerAlbumSelectionAssets>();
        private Cache<StickerAlbumSetAssets> _setCache = new Cache<StickerAlbumSetAssets>();
        private Cache<StickerAlbumStickerAssets> _generalStickerCache = new Cache<StickerAlbumStickerAssets>();
        private Cache<StickerAlbumPackAssets> _packCache = new Cache<StickerAlbumPackAssets>();
        private Cache<StickerAlbumStyleAssets> _styleCache = new Cache<StickerAlbumStyleAssets>();
        private Cache<StickerAlbumTutorialAssets> _tutorialCache = new Cache<StickerAlbumTutorialAssets>();
        private Cache<StickerAlbumEndDistributionAssets> _endDistributionCache = new Cache<StickerAlbumEndDistributionAssets>();
        /// <summary>
        /// Sticker-level caches keyed by sticker id, cleared by ResetStickers.
        /// </summary>
        private Cache<StickerParallaxAssets> _parallaxCache = new Cache<StickerParallaxAssets>();
        private Cache<StickerFlatAssets> _flatCache = new Cache<StickerFlatAssets>();
        /// <summary>
        /// Keyed by album id, yet cleared with the sticker caches in ResetStickers rather than in
        /// ResetAlbums.
        /// </summary>
        private Cache<LuckyStickerMiniGameAssets> _minigameAssetsCache = new Cache<LuckyStickerMiniGameAssets>();

        public void Initialize()
        {
            // The remote manifest reference is handed over once here. The bundle provider searches
            // it for bundle versions on every load.
            _bundleProvider = new StickerBookBundleProvider(AssetBundleService.RemoteManifest, ConfigurationManager);
            // AddOnce means Reset runs for the first destroy signal only, releasing every cached
            // promise and every loaded bundle.
            ContextBeingDestroyedSignal.AddOnce(Reset);
        }

        /// <summary>
        /// Prewarms asset bundles
        /// </summary>
        public void PrewarmAlbumBundle(string albumId)
        {
            // Only starts the album bundle download. The asset caches here stay empty until a Get
            // call fills them.
            string bundleId = StickerBookModel.Map.GetAlbumById(albumId).Definition.AssetBundleName;
            _bundleProvider.PrewarmAlbumBundle(bundleId);
        }

        public void PrewarmStickerBundle(string stickerId)
        {
            string bundleId = StickerBookModel.Map.GetAlbumOfASticker(stickerId).Definition.AssetBundleName;

            // The sticker id is passed on and serves as its own bundle id, while the album's
            // bundle name picks the folder it is downloaded from.
            _bundleProvider.PrewarmStickerBundle(stickerId, bundleId);
        }


        /// <summary>
        /// Gets the background and cover images of the given album
        /// </summary>
        public IPromise<StickerAlbumBookAssets> GetAlbumBookAssets(string albumId)
        {
            IPromise<StickerAlbumBookAssets> returnCache;

            // Keyed by album id, not bundle name. Two albums sharing one bundle get separate
            // entries here but still share one download in the downloader, which caches by bundle
            // id.
            if (!_coverCache.TryGetValue(albumId, out returnCache))
            {
                var bundleId = StickerBookModel.Map.GetAlbumById(albumId).Definition.AssetBundleName;
                returnCache = _bundleProvider.GetAlbumBookAssets(bundleId);
                _coverCache.Add(albumId, returnCache);
                // Registered after Add so that even a promise that has already failed gets
                // removed. The next call for this album then starts a fresh load instead of
                // returning the stale rejection.
                returnCache.Catch(e => _coverCache.Remove(albumId));
            }

            return returnCache;
        }

        /// <summary>
        /// Gets the title and background sprites of the album selection entry
        /// </summary>
        public IPromise<StickerAlbumSelectionAssets> GetAlbumSelectionAssets(string albumId)
        {
            IPromise<StickerAlbumSelectionAssets> returnCache;

            // Same cache-then-load pattern as GetAlbumBookAssets, with its own cache. A failure
            // here does not evict the cover entry, even though both come from the same album
            // bundle.
            if (!_bannerCache.TryGetValue(albumId, out returnCache))
            {
                var bundleId = StickerBookModel.Map.GetAlbumById(albumId).Definition.AssetBundleName;
                returnCache = _bundleProvider.GetAlbumSelectionAssets(bundleId);
                _bannerCache.Add(albumId, returnCache);
                returnCache.Catch(e => _bannerCache.Remove(albumId));
            }

            return returnCache;
        }

        /// <summary>
        /// Gets all the sets of the corresponding album
        /// </summary>
        private IPromise<StickerAlbumSetAssets> GetAlbumSetAssets(string albumId)
        {
            // Private: outside callers reach sets only one at a time through GetAlbumSetSpecific,
            // and every such call shares this one cached promise for the whole album.
            IPromise<StickerAlbumSetAssets> returnCache;

            if (!_setCache.TryGetValue(albumId, out returnCache))
            {
                var bundleId = StickerBookModel.Map.GetAlbumById(albumId).Definition.AssetBundleName;
                returnCache = _bundleProvider.GetAlbumSetAssets(bundleId);
                _setCache.Add(albumId, returnCache);
                returnCache.Catch(e => _setCache.Remove(albumId));
            }

            return returnCache;
        }

        /// <summary>
        /// Gets the specific set in the corresponding album
        /// </summary>
        public IPromise<StickerSetBundle> GetAlbumSetSpecific(string setId)
        {
            // The owning album is resolved first, because only an album names a bundle.
            var albumId = StickerBookModel.Map.GetAlbumOfASet(setId).Definition.AlbumId;

            // A fresh promise on each call: only the album's set list is cached, not the
            // individual lookup.
            var returnPromise = new Promise<StickerSetBundle>();

            // Logs every rejection of the returned promise, including the not-found case.
            returnPromise.Catch(e => { 
                JellyLogger.Log(e.ToString(), LogLevelType.Error); 
            });

            GetAlbumSetAssets(albumId)
                .Then(setAssets =>
                {
                    // Linear search by Id. With duplicate ids, the first match in the list wins.
                    StickerSetBundle set = setAssets.Sets.FirstOrDefault(@set => @set.Id == setId);

                    if (set != null)
                    {
                        returnPromise.Resolve(set);
                    }
                    else
                    {
                        // Example: set S missing from album A rejects with "Could not find set S
                        // in A album".
                        returnPromise.Reject(new Exception(String.Format(ERROR_GET_SET_SPECIFIC, setId, albumId)));
                    }
                })
                .Catch(e =>
                {
                    // A failed load of the album's sets, or an exception thrown in the lookup
                    // above, becomes the same not-found message. The original exception text is
                    // not carried into it.
                    returnPromise.Reject(new Exception(String.Format(ERROR_GET_SET_SPECIFIC, setId, albumId)));
                });

            return returnPromise;
        }
       
        /// <summary>
        /// Gets all the general stickers of the corresponding album
        /// </summary>
        public IPromise<StickerAlbumStickerAssets> GetAlbumStickerAssets(string albumId)
        {
            IPromise<StickerAlbumStickerAssets> returnCache;

            // Same cache-then-load pattern as GetAlbumBookAssets, reading the general-sticker
            // asset of the album bundle.
            if (!_generalStickerCache.TryGetValue(albumId, out returnCache))
            {
                var bundleId = StickerBookModel.Map.GetAlbumById(albumId).Definition.AssetBundleName;
                returnCache = _bundleProvider.GetAlbumStickerAssets(bundleId);
                _generalStickerCache.Add(albumId, returnCache);
                returnCache.Catch(e => _generalStickerCache.Remove(albumId));
            }

            return returnCache;
        }

        /// <summary>
        /// Gets all the packs of the corresponding album
        /// </summary>
        public IPromise<StickerAlbumPackAssets> GetAlbumPackAssets(string albumId)
        {
            IPromise<StickerAlbumPackAssets> returnCache;

            if (!_packCache.TryGetValue(albumId, out returnCache))
            {
                var bundleId = StickerBookModel.Map.GetAlbumById(albumId).Definition.AssetBundleName;
                returnCache = _bundleProvider.GetAlbumPackAssets(bundleId);
                _packCache.Add(albumId, returnCache);
                returnCache.Catch(e => _packCache.Remove(albumId));
            }

            return returnCache;
        }

        /// <summary>
        /// Gets the styles of the corresponding album
        /// </summary>
        public IPromise<StickerAlbumStyleAssets> GetAlbumStyleAssets(string albumId)
        {
            IPromise<StickerAlbumStyleAssets> returnCache;

            if (!_styleCache.TryGetValue(albumId, out returnCache))
            {
                var bundleId = StickerBookModel.Map.GetAlbumById(albumId).Definition.AssetBundleName;
                returnCache = _bundleProvider.GetAlbumStyleAssets(bundleId);
                _styleCache.Add(albumId, returnCache);
                returnCache.Catch(e => _styleCache.Remove(albumId));
            }

            return returnCache;
        }

        /// <summary>
        /// Gets the tutorial for the given album
        /// </summary>
        public IPromise<StickerAlbumTutorialAssets> GetAlbumTutorialAssets(string albumId)
        {
            IPromise<StickerAlbumTutorialAssets> returnCache;

            if (!_tutorialCache.TryGetValue(albumId, out returnCache)) 
            {
                var bundleId = StickerBookModel.Map.GetAlbumById(albumId).Definition.AssetBundleName;
                returnCache = _bundleProvider.GetAlbumTutorialAssets(bundleId);
                _tutorialCache.Add(albumId, returnCache);
                returnCache.Catch(e => _tutorialCache.Remove(albumId));
            }

            return returnCache;
        }

        /// <summary>
        /// Gets the end distribution for the given album
        /// </summary>
        public IPromise<StickerAlbumEndDistributionAssets> GetAlbumEndDistributionAssets(string albumId)
        {
            // This getter and GetLuckyStickerMiniGameAssets check their input and return an
            // already rejected promise, instead of passing an empty id to the model.
            if (albumId.IsNullOrEmpty())
            {
                return Promise<StickerAlbumEndDistributionAssets>.Rejected(new Exception(ERROR_INVALID_ALBUM_ID));
            }

            IPromise<StickerAlbumEndDistributionAssets> returnCache;
            
            if (!_endDistributionCache.TryGetValue(albumId, out returnCache))
            {
                StickerAlbumViewModel album = StickerBookModel.Map.GetAlbumById(albumId);
                // An unknown album rejects with "Data for Album X does not exist". Nothing is
                // cached in that case, so a later call looks the album up again.
                if (album == null)
                {
                    return Promise<StickerAlbumEndDistributionAssets>.Rejected(new Exception(string.Format(ERROR_INVALID_ALBUM_DATA, albumId)));
                }
                var bundleId = album.Definition.AssetBundleName;
                returnCache = _bundleProvider.GetAlbumEndDistributionAssets(bundleId);
                _endDistributionCache.Add(albumId, returnCache);
                returnCache.Catch(e => _endDistributionCache.Remove(albumId));
            }

            return returnCache;
        }

        public IPromise<LuckyStickerMiniGameAssets> GetLuckyStickerMiniGameAssets(string albumId)
        {
            if (albumId.IsNullOrEmpty())
            {
                return Promise<LuckyStickerMiniGameAssets>.Rejected(new Exception(ERROR_INVALID_ALBUM_ID));
            }

            IPromise<LuckyStickerMiniGameAssets> returnCache;

            // Keyed by album id like the album caches, but emptied by ResetStickers.
            if (!_minigameAssetsCache.TryGetValue(albumId, out returnCache))
            {
                StickerAlbumViewModel album = StickerBookModel.Map.GetAlbumById(albumId);
                if (album == null)
                {
                    return Promise<LuckyStickerMiniGameAssets>.Rejected(new Exception(string.Format(ERROR_INVALID_ALBUM_DATA, albumId)));
                }
                var bundleId = album.Definition.AssetBundleName;
                // The minigame assets come from the album bundle, not from a sticker bundle.
                returnCache = _bundleProvider.GetStickerMiniGameAssets(bundleId);
                _minigameAssetsCache.Add(albumId, returnCache);
                returnCache.Catch(e => _minigameAssetsCache.Remove(albumId));
            }

            return returnCache;
        }

        /// <summary>
        /// Gets the parallax assets of the given sticker
        /// </summary>
        public IPromise<StickerParallaxAssets> GetStickerParallax(string stickerId)
        {
            IPromise<StickerParallaxAssets> returnCache;

            // Keyed by sticker id. The model lookup for the owning album happens only on a cache
            // miss.
            if (!_parallaxCache.TryGetValue(stickerId, out returnCache))
            {
                var bundleId = StickerBookModel.Map.GetAlbumOfASticker(stickerId).Definition.AssetBundleName;

                returnCache = _bundleProvider.GetStickerParallax(stickerId, bundleId);
                _parallaxCache.Add(stickerId, returnCache);
                returnCache.Catch(e => _parallaxCache.Remove(stickerId));
            }

            return returnCache;
        }


        /// <summary>
        /// Gets the flat assets of the given sticker
        /// </summary>
        public IPromise<StickerFlatAssets> GetStickerFlat(string stickerId)
        {
            IPromise<StickerFlatAssets> returnCache;

            // Shares the downloaded sticker bundle with GetStickerParallax, since the downloader
            // caches by bundle id; only the asset loaded from it differs.
            if (!_flatCache.TryGetValue(stickerId, out returnCache))
            {
                var bundleId = StickerBookModel.Map.GetAlbumOfASticker(stickerId).Definition.AssetBundleName;

                returnCache = _bundleProvider.GetStickerFlat(stickerId, bundleId);
                _flatCache.Add(stickerId, returnCache);
                returnCache.Catch(e => _flatCache.Remove(stickerId));
            }

            return returnCache;
        }

        public void UnloadStickerBundles()
        {
            ResetStickers();
        }

        public void UnloadAlbumBundles()
        {
            ResetAlbums();
        }

        /// <summary>
        /// Hooked to the context-destroyed signal in Initialize. Clears both groups of caches and
        /// releases both kinds of bundle.
        /// </summary>
        private void Reset()
        {
            ResetStickers();
            ResetAlbums();
        }

        private void ResetStickers()
        {
            // Clearing drops the cached promises without cancelling loads in flight. Callers
            // already holding a promise keep it.
            _parallaxCache.Clear();
            _flatCache.Clear();
            _minigameAssetsCache.Clear();

            // Lets the unload methods run before Initialize. The caches are still cleared; only
            // the bundle release is skipped.
            if (_bundleProvider == null)
            {
                return;
            }

            _bundleProvider.ResetStickers();
        }

        private void ResetAlbums()
        {
            _coverCache.Clear();
            _bannerCache.Clear();
            _setCache.Clear();
            _generalStickerCache.Clear();
            _packCache.Clear();
            _styleCache.Clear();
            _tutorialCache.Clear();
            _endDistributionCache.Clear();

            // Same guard as in ResetStickers: the album caches are cleared even when no bundle
            // provider exists yet.
            if (_bundleProvider == null)
            {
                return;
            }

            _bundleProvider.ResetAlbums();
        }
        
    }
}
