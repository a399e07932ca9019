/*
 * Groups one album's asset definitions, with one reference each for areas such as book, selection,
 * sets, packs, styles and tutorial. Being serializable, it is stored inline in the asset that
 * holds it, for example StickerBookBundle.Album.
 */
using System;
using BoardKings.StickerSystem;
using BoardKings.Stickerbook.Minigames;

namespace BoardKings.StickerSystem
{
    [Serializable]
    public class StickerAlbumBundle
    {
        public StickerAlbumBookAssets BookAssets;
        public StickerAlbumSelectionAssets SelectionAssets;
        public StickerAlbumSetAssets SetAssets;
        public StickerAlbumStickerAssets GeneralStickerAssets;
        public StickerAlbumPackAssets PackAssets;
        public StickerAlbumStyleAssets StyleAssets;
        public StickerAlbumTutorialAssets TutorialAssets;
        public StickerAlbumEndDistributionAssets EndDistributionAssets;
        public LuckyStickerMiniGameAssets LuckyStickerMiniGameAssets;
    }
}
