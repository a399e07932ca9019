/*
 * Signal carrying the prize-collect response that triggers a trial reset.
 */
using BoardKings.Tournament.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.PlayerTrial.Signals
{
    public class ResetTrialSignal : Signal<ServerResponseCollectTournamentPrize> {}
}
