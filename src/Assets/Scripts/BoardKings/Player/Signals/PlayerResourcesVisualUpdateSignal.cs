/*
 * Signal carrying one BKResource value to its listeners.
 */
using BoardKings.Economy;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class PlayerResourcesVisualUpdateSignal : Signal<BKResource>
    {
        
    }
}
