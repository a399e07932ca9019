/*
 * Signal that passes one RequestGoToBoardData to each listener.
 */
using BoardKings.Mingleboard.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Mingleboard.Signals
{
	public class RequestGoToBoardSignal : Signal<RequestGoToBoardData> { }
}
