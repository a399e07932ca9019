/*
 * Signal announcing which tournament sub-view, such as full results or info, was shown.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Tournament.Signals
{
    public class TournamentSubViewShownSignal : Signal<TournamentSubViewType>
    {
        
    }
}
