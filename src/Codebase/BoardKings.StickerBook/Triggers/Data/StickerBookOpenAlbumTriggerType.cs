/*
 * What opened the sticker album; this sits with the analytics helpers.
 */
namespace BoardKings.GUI.StickerBook.AnalyticsHelpers
{
    public enum StickerBookOpenAlbumTriggerType
    {
        StoryTeller,
        PromoPopup,
        FTUE,
        Menu
    }
}
