/*
 * Parameterless strange signal; the mediator's handler reloads settings and refreshes the panel.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Settings.Signals
{
    public class ShowSettingsSignal : Signal
    {
    }
}
