/*
 * The duplicate stickers of one album and their selection for conversion to stars. Initialize is
 * given the album, a stars conversion map and whether trading is active; SelectSticker,
 * UnSelectSticker and SelectAllOrNone change the selection that the inherited counts and
 * GetCurrentConversionResult report. AlbumDuplicatesUpdated carries an album id and a number.
 */
using BoardKings.Economy;
using System.Collections.Generic;
using Assets.Scripts.GUI.StickerBook;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.StickerSystem;
using StickerSystem.Data;
using strange.extensions.signal.impl;

namespace StickerSystem.Services
{
    public interface IStickerBookDuplicatesModel : IStickerBookDuplicatesSelection
    {
        string AlbumId { get; }
        StickerStarsConversionTable StickerStarsConversionTable { get; }
        List<StickerViewModel> AllDuplicates { get; }
        Signal<string, int> AlbumDuplicatesUpdated { get; }

        void Initialize(string albumId, Dictionary<int, BKResource> starsConversionMap, bool isTradingActive);

        void SelectSticker(string stickerId, bool selectAllOwned = false);
        void SelectAllOrNone(bool selectAll);
        void UnSelectSticker(string stickerId, bool unSelectAllOwned = false);
        StickerStarsConversionResult GetBestPossibleConversionForStickers(List<StickerDefinition> stickers);
        StickerStarsConversionResult GetCurrentConversionResult();
        bool IsTradeAvailable(string albumId);
    }
}
