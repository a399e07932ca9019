/*
 * Signal that passes a RequestGoToBoardData and a ServerResponseGoToBoard together.
 */
using BoardKings.Mingleboard.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Mingleboard.Signals
{
	public class ResponseGoToBoardSuccessSignal : Signal<RequestGoToBoardData, ServerResponseGoToBoard> { }
}
