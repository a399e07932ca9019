/*
 * Plain holders for sticker book analytics. One class keeps per-session counters, a session start
 * time, a trade flag and the opened album id, plus dictionaries keyed by set, trade prize type and
 * sticker id. The other records which album was opened and what triggered it. Neither has logic;
 * callers update the fields directly.
 */
using System;
using System.Collections.Generic;
using BoardKings.Navigation;
using BoardKings.StickerSystem;

namespace BoardKings.GUI.StickerBook.AnalyticsHelpers
{
    public class StickerBookEventCounters
    {
        public int Tutorial;
        public int SetOpen;
        public int SetOpenNew;
        public int StickersZoomin;
        public int StarsDuplicateAvailable;
        public int StarsTraded;
        public int StickersTraded;
        public DateTime AlbumSessionStartTime;
        public bool DidTrade;
        public string OpenedAlbumId;
        

        /// <summary>
        /// These dictionaries start empty rather than null, so callers can add to them without
        /// creating them first.
        /// </summary>
        public Dictionary<string, int> SetUniqueStickers = new Dictionary<string, int>();
        public Dictionary<StickerBookPrizesType, long> TradeTypeAmount = new Dictionary<StickerBookPrizesType, long>();
        public Dictionary<string, int> StickerIdAmount = new Dictionary<string, int>();
        
    }

    public class StickerBookOpenAlbumContext
    {
        public StickerBookOpenAlbumContext(string albumId, StickerBookOpenAlbumTriggerType triggeredBy)
        {
            AlbumId = albumId;
            TriggeredBy = triggeredBy;
        }

        public string AlbumId;
        public StickerBookOpenAlbumTriggerType TriggeredBy;
    }
}
