/*
 * Exposes the resources gained from a sticker prize.
 */
using BoardKings.Economy;

namespace BoardKings.StickerSystem
{
    public interface IStickerPrizeRewards
    {
        BKResource GainedResources { get; }
    }
}
