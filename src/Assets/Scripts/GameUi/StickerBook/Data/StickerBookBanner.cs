/*
 * Data for a sticker book banner: an image URL and its button's navigation action.
 */
namespace BoardKings.GUI.StickerBook.Data
{
	using BoardKings.Navigation;

	public class StickerBookBanner
	{
		public string ImageUrl { get; set; }
		public NavigationActionType ButtonAction { get; set; }
	}
}
