/*
 * Sticker completion event named "Album_Completed" that adds nothing to its base fields.
 */
namespace BoardKings.Analytics.Events.StickerBook
{
    public class BKAnalyticsAlbumCompleteEvent : BaseBKAnalyticsStickersCompleteEvent
    {
        public BKAnalyticsAlbumCompleteEvent()
            : base("Album_Completed")
        { }
    }
}
