/*
 * Argument-less strange signal type that adds no members of its own.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Signals
{
    public class ToggleAdminPanelSignal : Signal
    {

    }
}
