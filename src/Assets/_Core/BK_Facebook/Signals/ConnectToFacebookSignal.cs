/*
 * Parameterless signal type; dispatching it carries no data.
 */
using strange.extensions.signal.impl;

namespace BoardKings.External.Facebook.Signals
{
    public class ConnectToFacebookSignal : Signal
    {
    }
}
