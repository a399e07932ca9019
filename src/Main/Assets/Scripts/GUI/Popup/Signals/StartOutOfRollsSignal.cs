/*
 * A StrangeIoC signal without payload; listeners run when it is dispatched.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Popup.Signals
{
    public class StartOutOfRollsSignal : Signal
    {
    }
}
