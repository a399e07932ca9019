/*
 * Data a special offer reads: sticker badge presence, sticker asset provider, active album id, and
 * energy capacity.
 */
using BoardKings.StickerSystem;

namespace BoardKings.Shop
{
    public interface ISpecialOfferDelegate
    {
        bool HasStickerBadge { get; }
        IStickerBookAssetProvider StickerBookAssetProvider { get; }
        string ActiveAlbumId { get; }
        int CurrentEnergyCapacity { get; }
    }
}
