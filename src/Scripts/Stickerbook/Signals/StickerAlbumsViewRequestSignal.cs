/*
 * StrangeIoC signal carrying a StickerAlbumViewRequestContext as its single payload.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Stickerbook.Signals
{
    public class StickerAlbumsViewRequestSignal : Signal<StickerAlbumViewRequestContext>
    {
    }
}
