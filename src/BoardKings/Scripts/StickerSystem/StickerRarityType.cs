/*
 * Sticker rarity; underlying values 0 to 4 stand for one to five stars.
 */
namespace BoardKings.StickerSystem
{
    public enum StickerRarityType
    {
        Star_1,
        Star_2,
        Star_3,
        Star_4,
        Star_5
    }
}
