/*
 * Sticker book prize kinds: rolls, gems or coins.
 */
namespace BoardKings.GUI.StickerBook.AnalyticsHelpers
{
	public enum StickerBookPrizesType
    {
        Rolls,
        Gems,
        Coins
    }
}
