/*
 * Empty subclass of the parameterless Signal, giving it a distinct type for injection.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.MainMenu.Signals
{
    public class ShowMainMenuSignal : Signal
    {
    }
}
