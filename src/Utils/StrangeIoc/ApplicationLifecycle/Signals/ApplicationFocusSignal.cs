/*
 * Carries true on focus gain and false on focus loss.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals
{
    public class ApplicationFocusSignal : Signal<bool>
    {
    }
}
