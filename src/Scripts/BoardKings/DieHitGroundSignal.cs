/*
 * Strange signal carrying DieBounceData; DieMediator forwards each DieView ground hit through it.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Dice.Signals
{
    public class DieHitGroundSignal : Signal <DieBounceData>
    {
    }
}
