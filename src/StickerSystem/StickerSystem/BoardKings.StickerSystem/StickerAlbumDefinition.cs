/*
 * Serializable description of one album: ids, display texts, state, its sets, prize resources and
 * landmark, prize state, remaining time, header time visibility, footer banner, and exchange and
 * hidden flags.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.StickerBook.Data;

namespace BoardKings.StickerSystem
{
    [Serializable]
    public class StickerAlbumDefinition
    {
        public StickerAlbumDefinition()
        {
        }

        public string AlbumId { get; set; }
        public string AssetBundleName { get; set; }

        public string AlbumDisplayName { get; set; }
        public string AlbumStoryText { get; set; }
        public StickerAlbumStateType State { get; set; }
        public List<StickerSetDefinition> Sets { get; set; }
        public BKResource AlbumPrizeResources { get; set; }
        /// <summary>
        /// Null means the album has no landmark prize; MakeRandomPrizes sets null here when
        /// HasLandmarkReward is false.
        /// </summary>
        public int? AlbumPrizeLandmarkId { get; set; }

        public StickerPrizeStateType PrizeState { get; set; }
        public int RemainingTimeInSec { get; set; }
        public HeaderTimeVisibilityType HeaderTimeVisibilityType { get; set; }
        public StickerBookBanner FooterButton { get; set; }

        public bool IsExchangeEnabled { get; set; }
        public bool IsHidden { get; set; }
    }
}
