/*
 * Parameterless signal dispatched when the party coroutine finishes restoring everything.
 */
using strange.extensions.signal.impl;
namespace BoardKings.PartyMode.Signals
{
	public class PartyEndedSignal : Signal
	{
	}
}
