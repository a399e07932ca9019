/*
 * What closed the sticker album; this sits with the analytics helpers.
 */
namespace BoardKings.GUI.StickerBook.AnalyticsHelpers
{
    public enum StickerBookCloseAlbumTriggerType
    {
        CloseButton,
        BackButton,
        CrmBanner,
        ForceClose
    }
}
