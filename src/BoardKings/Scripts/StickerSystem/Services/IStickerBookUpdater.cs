/*
 * Write side of the sticker book: completes setup, adds packs, marks albums, sets and stickers as
 * viewed, raises new-sticker state changes, finishes the first-time flow, sets up the storyteller
 * and trades selected duplicates.
 */
using System.Collections.Generic;
using BoardKings.GUI.StickerBook.Data;
using RSG;

namespace BoardKings.StickerSystem.Services
{
    public interface IStickerBookUpdater
    {
        void CompleteSetUp();
        void AddPacks(List<StickerPack> packs);
        void MarkCurrentlyViewedAlbum(string albumId);
        void MarkSetAsViewedInAlbum(string setId);
        void MarkStickersViewedInPack(List<string> stickerIds);
        void TriggerNewStickersStateChange();
        void CompletedFTUE();
        IPromise SetupStoryteller(bool immediate);
        IPromise<StickersTradeResult> ExchangeSelectedDuplicates();
    }
}
