/*
 * Plain holder of album-view request options: an album to open directly, one to indicate, an
 * immediate flag and a trigger type.
 */
using BoardKings.GUI.StickerBook.AnalyticsHelpers;

namespace BoardKings.Stickerbook.Signals
{
    public class StickerAlbumViewRequestContext
    {
        public StickerAlbumViewRequestContext()
        {
        }

        public bool ShowImmediate { get;set; }
        public string ShowAlbumId { get; set; }
        public string IndicateAlbumId { get; set; }

        public StickerBookOpenAlbumTriggerType StickerBookOpenAlbumTriggerType { get; set; }
    }
}
