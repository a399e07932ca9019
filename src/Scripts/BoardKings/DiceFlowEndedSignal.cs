/*
 * Declares a strange signal whose payload is a list of bytes.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace BoardKings.Dice.Signals
{
    public class DiceFlowEndedSignal : Signal <List<byte>>
    {
    }
}
