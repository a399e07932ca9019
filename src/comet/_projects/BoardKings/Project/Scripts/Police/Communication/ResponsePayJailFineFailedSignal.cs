/*
 * Parameterless signal; dispatching it carries no data to its listeners.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Police.Communication
{
    public class ResponsePayJailFineFailedSignal : Signal { }
}
