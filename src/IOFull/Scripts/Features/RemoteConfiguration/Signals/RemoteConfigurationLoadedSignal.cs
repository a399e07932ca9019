/*
 * Two signals without payloads, used to dispatch remote configuration events.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Game.RemoteConfiguration.Signals
{
    public class RemoteConfigurationLoadedSignal : Signal
    {
    }

    public class RequestGetEconomySignal : Signal
    {
    }
}
