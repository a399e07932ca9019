/*
 * Counts of duplicate stickers currently selected, in cards and in stars, and the most that may be
 * traded.
 */
namespace Assets.Scripts.GUI.StickerBook
{
    public interface IStickerBookDuplicatesSelection
    {
        int TotalSelectedCards { get; }
        int TotalSelectedStars { get; }
        int MaxTradableCards { get; }
        int MaxTradableStars { get; }
    }
}
