/*
 * Content categories for download stats, with Default at 0.
 */
namespace BoardKings.DownloadingStats
{
	public enum ContentType
	{
		Default,
		Layout,
		Theme,
		StickerBook,
		Platformer,
		PlatformerProgression,
		Tournament,
		Map,
		Building,
		Landmark,
		PromotionPopup
	}
}
