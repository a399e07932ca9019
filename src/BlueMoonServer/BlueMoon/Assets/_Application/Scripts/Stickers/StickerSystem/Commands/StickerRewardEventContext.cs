/*
 * Describes one reward playback: packs to open, completed sets and albums to claim, and whether
 * promotions follow. StickerPacksRewardCommand skips any null or empty list.
 */
using System.Collections.Generic;
using BoardKings.GUI.StickerBook.Model;

namespace BoardKings.StickerSystem
{
	public class StickerRewardEventContext
	{
		public List<StickerPack> PacksToOpen {get; set;}
		public List<StickerSetViewModel> SetsCompletedToClaim { get; set; }
        public List<StickerAlbumViewModel> AlbumsCompletedToClaim { get; set; }
		public bool ShowPromotionsAfterRewards { get; set; }
	}
}
