/*
 * Parameterless signal, dispatched by RequestPayJailFineCommand when the jail fine can't be
 * afforded.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Police.Commands
{
    public class ResponsePayJailFineCantAffordSignal : Signal { }
}
