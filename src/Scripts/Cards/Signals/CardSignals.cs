/*
 * StrangeIoC signals that hide a card and start Big Bertha with its payload.
 */
using BoardKings.Cards;
using strange.extensions.signal.impl;

namespace BoardKings.Cards.Signals
{
public class PlayHideCardAnimationSignal : Signal
{ }

public class ActivateBigBerthaSignal : Signal<BigBerthaCallbackStruct>
{ }

}
