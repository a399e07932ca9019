/*
 * Strange signal whose payload is a StickerBookTradeResultContext.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.StickerBook.Signals
{
    public class StickerBookStickersTradeResultSignal : Signal<StickerBookTradeResultContext>{}
}
