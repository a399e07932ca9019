/*
 * Empty subclass of the parameterless Signal, giving it a distinct type for injection.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.LevelUp.Signals
{
    public class LevelUpPanelClosedSignal : Signal
    {
    }
}
