/*
 * Payload of the trade result signal, pairing a trade result with a promise for its animation.
 */
using BoardKings.GUI.StickerBook.Data;
using RSG;

namespace BoardKings.GUI.StickerBook.Signals
{
    public class StickerBookTradeResultContext
    {
        public Promise TradeAnimationPromise;

        public StickersTradeResult StickersTradeResult;
    }
}
