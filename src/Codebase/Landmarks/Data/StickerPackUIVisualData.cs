/*
 * Display data for a sticker pack; rarity and count are nullable, so either one can stay unset.
 */
using BoardKings.StickerSystem;

namespace BoardKings.Landmarks.Data
{
	public struct StickerPackUIVisualData
	{
		public string PackStyleId { get; set; }
		public string StickersOfRarityText { get; set; }
		public StickerRarityType? StickerRarity { get; set; }
		public int? StickerCount { get; set; }
	}
}
