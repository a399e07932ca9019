/*
 * A parameterless strange signal, so dispatching it hands listeners no payload.
 */
using BoardKings.Tournament.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Tournament.Communication.Signals
{
	public class TournamentBundleDataUpdatedSignal : Signal
	{
		
	}
}
