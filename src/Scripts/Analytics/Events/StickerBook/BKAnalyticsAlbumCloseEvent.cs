/*
 * Session event named "Album_Close" that extends the album-open event through its name-taking
 * constructor. It inherits TriggeredBy, AlbumID and TradeModeActive, and adds interaction
 * counters, a session duration, a trade flag and three maps. Each DefaultValue attribute matches
 * that field's own default of 0, false or null.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{ //                                 Album_Close
    public class BKAnalyticsAlbumCloseEvent : BKAnalyticsAlbumOpenEvent
    {
        [DefaultValue(0)]
        public int Tutorial;

        [DefaultValue(0)]
        public int SetOpen;

        [DefaultValue(0)]
        public int SetOpenNew;

        [DefaultValue(0)]
        public int StickersZoomin;

        [DefaultValue(0)]
        public int StarsDuplicateAvailable;

        [DefaultValue(0)]
        public int StarsTraded;

        [DefaultValue(0)]
        public int StickersTraded;

        [DefaultValue(0)]
        public int AlbumSessionDuration;

        [DefaultValue(null)]
        public Dictionary<string, int> SetUniqueStickers;

        [DefaultValue(null)]
        public Dictionary<string, long> TradeTypeAmount;

        [DefaultValue(null)]
        public Dictionary<string, int> StickerIdAmount;

        [DefaultValue(false)]
        public bool DidTrade;

        public BKAnalyticsAlbumCloseEvent()
            : base("Album_Close")
        {
        }
    }
}
