using System.Linq;
using strange.extensions.signal.impl;

namespace BoardKings.Appsflyer.Signals
{
    /// <summary>
    /// Signal sent by a user to process conversion data from appsflyer.
    /// </summary>
    public class AppsflyerProcessConversionDataSignal : Signal
    {
    }
}
