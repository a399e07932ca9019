/*
 * Strange signal carrying a single bool flag.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.StickerBook.Signals
{
    public class StickerBookInteractivityLockSignal : Signal<bool>
    {
    }
}
