/*
 * Session event "Album_Open" with a trigger, an album ID and a trade-mode flag. The second
 * constructor lets subclasses such as the album-close event reuse these fields under their own
 * event name.
 */
using System.ComponentModel;
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsAlbumOpenEvent : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(null)]
        public string TriggeredBy;

        [DefaultValue(null)]
        public string AlbumID;

        public bool TradeModeActive;

        public BKAnalyticsAlbumOpenEvent()
            : base("Album_Open")
        {
        }

        public BKAnalyticsAlbumOpenEvent(string eventName)
            : base(eventName)
        {
        }
    }
}
