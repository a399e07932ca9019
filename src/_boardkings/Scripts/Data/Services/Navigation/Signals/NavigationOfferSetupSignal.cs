/*
 * Signal carrying a wrapped navigation offer, or null, to its listeners.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Navigation
{
    public class NavigationOfferSetupSignal:Signal<NavigationOfferWrapper>
    {
    }
}
