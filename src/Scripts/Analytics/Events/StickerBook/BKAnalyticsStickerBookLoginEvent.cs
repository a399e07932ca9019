/*
 * Internal session event "Album_Login" built on the sticker-aware session base, with no extra
 * fields.
 */
namespace BoardKings.Analytics.Events.StickerBook
{
    internal class BKAnalyticsStickerBookLoginEvent : BaseBKAnalyticsSessionWithStickersEvent
    {
        public BKAnalyticsStickerBookLoginEvent()
            : base("Album_Login")
        { }
    }
}
