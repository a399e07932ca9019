/*
 * Supplies the duplicates page: sticker view models for a page index or for a sticker id on a
 * page, the page count, the asset provider and book model, and a selection handler with a flag for
 * all duplicates.
 */
using BoardKings.GUI.StickerBook.Model;
using BoardKings.StickerSystem;
using System.Collections.Generic;

namespace BoardKings.GUI.StickerBook.Duplicates
{
    public interface IStickerDuplicatesPageDelegate
    {
        List<StickerViewModel> GetDuplicatesStickersForPage(int pageIndex);
        StickerViewModel GetDuplicatesStickerForPage(int pageIndex, string stickerId);
        IStickerBookAssetProvider AssetProvider { get; }
        IStickerBookModel StickerBookModel { get; }
        int NumberOfDuplicatesPages { get; }
        void HandleStickerDuplicateSelected(string stickerId, bool allDuplicates);
    }
}
