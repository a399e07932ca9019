/*
 * Parameterless signal that MayorChatMediator dispatches when the chat view is disabled.
 */
using strange.extensions.signal.impl;

namespace BoardKings.DependencyBunnies.Signals
{
    public class MayorChatEndedSignal : Signal
    {
        
    }
}
