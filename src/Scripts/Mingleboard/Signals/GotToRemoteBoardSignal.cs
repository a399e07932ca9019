/*
 * Signal with no payload; listeners receive only the dispatch itself.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Mingleboard.Signals
{
	public class GotToRemoteBoardSignal : Signal { }
}
