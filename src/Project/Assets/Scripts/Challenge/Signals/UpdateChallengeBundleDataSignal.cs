/*
 * A signal whose listeners receive a TournamentBundleData payload.
 */
using BoardKings.Tournament.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Challenge.Signals
{
	public class UpdateChallengeBundleDataSignal : Signal<TournamentBundleData>
	{
	}
}
