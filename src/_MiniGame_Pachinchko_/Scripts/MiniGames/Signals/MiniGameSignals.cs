/*
 * Signal with no parameters, raised when a layout game operation is done.
 */
using strange.extensions.signal.impl;

namespace BoardKings.LayoutGame.Signals
{
    public class LayoutGameOperationDoneSignal : Signal {}
}
