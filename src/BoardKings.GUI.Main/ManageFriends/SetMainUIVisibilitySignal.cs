/*
 * Declares a strange signal that hands its listeners one SetMainUIVisibilitySignalContext.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.MainPanel.Signals
{
    public class SetMainUIVisibilitySignal : Signal<SetMainUIVisibilitySignalContext>
    {
    }
}
