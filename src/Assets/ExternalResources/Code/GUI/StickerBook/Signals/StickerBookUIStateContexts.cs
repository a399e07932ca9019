/*
 * Data passed to album completion UI, exposing the gained prize through IStickerPrizeRewards and a
 * promise for leaving that state.
 */
using BoardKings.Economy;
using BoardKings.StickerSystem;
using RSG;

namespace BoardKings.GUI.StickerBook.Signals
{
    public class StickerAlbumCompleteUIContext : IStickerPrizeRewards
    {
        public string AlbumId { get; set; }
        public int? GainedLandmarkId { get; set; }
        public BKResource GainedResources { get; set; }
        public Promise ExitPromise { get; set; }
    }
}
