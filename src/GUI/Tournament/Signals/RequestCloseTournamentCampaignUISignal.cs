/*
 * Signal carrying the campaign view type whose UI close is requested.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Tournament.Signals
{
    public class RequestCloseTournamentCampaignUISignal : Signal<TournamentCampaignViewType>
    {
        
    }
}
