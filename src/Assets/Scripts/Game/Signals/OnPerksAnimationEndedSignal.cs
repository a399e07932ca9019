/*
 * StrangeIoC signal with no payload; listeners learn only that it fired.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Game.Signals
{
    public class OnPerksAnimationEndedSignal : Signal
    {
        
    }
}
