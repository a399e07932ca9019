/*
 * Declares a StrangeIoC signal that carries a list of loading tip items when dispatched.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace BoardKings.Preloader.Signals
{
    public class LoadLoadingTipsSignal : Signal<List<LoadingTipItem>>
    {
        
    }
}
