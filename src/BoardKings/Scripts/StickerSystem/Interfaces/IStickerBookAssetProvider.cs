/*
 * Loads sticker book assets from asset bundles. Initialize is the setup call. Album and sticker
 * bundles can be prewarmed by id. Each asset group is fetched as a promise by album, set or
 * sticker id: book, selection, stickers, packs, style, tutorial, end distribution, the lucky
 * mini-game, set bundles, and parallax and flat sticker art.
 */
using BoardKings.AssetBundles;
using BoardKings.PlayerTrial.Data;
using RSG;
using UnityEngine;

namespace BoardKings.StickerSystem
{
    public interface IStickerBookAssetProvider
    {
        void Initialize();

        void PrewarmAlbumBundle(string albumId);
        void PrewarmStickerBundle(string stickerId);
        IPromise<StickerAlbumBookAssets> GetAlbumBookAssets(string albumId);
        IPromise<StickerAlbumSelectionAssets> GetAlbumSelectionAssets(string albumId);
        IPromise<StickerSetBundle> GetAlbumSetSpecific(string setId);
        IPromise<StickerAlbumStickerAssets> GetAlbumStickerAssets(string albumId);
        IPromise<StickerAlbumPackAssets> GetAlbumPackAssets(string albumId);
        IPromise<StickerAlbumStyleAssets> GetAlbumStyleAssets(string albumId);
        IPromise<StickerAlbumTutorialAssets> GetAlbumTutorialAssets(string albumId);
        IPromise<StickerAlbumEndDistributionAssets> GetAlbumEndDistributionAssets(string albumId);
        IPromise<Stickerbook.Minigames.LuckyStickerMiniGameAssets> GetLuckyStickerMiniGameAssets(string albumId);

        IPromise<StickerParallaxAssets> GetStickerParallax(string stickerId);
        IPromise<StickerFlatAssets> GetStickerFlat(string stickerId);

        /// <summary>
        /// Unloading is split by bundle family, so sticker bundles can be released separately from
        /// album bundles.
        /// </summary>
        void UnloadStickerBundles();
        void UnloadAlbumBundles();
    }
}
