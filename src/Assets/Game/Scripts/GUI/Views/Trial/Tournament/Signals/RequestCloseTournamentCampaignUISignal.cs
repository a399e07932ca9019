/*
 * Signal carrying a campaign view type; the campaign mediator dispatches it when the prize-collect
 * view closes.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Trial.Tournament.Signals
{
    public class RequestCloseTournamentCampaignUISignal : Signal<TournamentCampaignViewType>
    {
    }
}
