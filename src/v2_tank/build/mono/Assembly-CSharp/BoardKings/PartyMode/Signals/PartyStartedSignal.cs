/*
 * Signal carrying the server response when a party actually starts.
 */
using BoardKings.PartyMode.Communication;
using strange.extensions.signal.impl;
namespace BoardKings.PartyMode.Signals
{
	public class PartyStartedSignal : Signal<ServerResponseStartParty>
	{
	}
}
