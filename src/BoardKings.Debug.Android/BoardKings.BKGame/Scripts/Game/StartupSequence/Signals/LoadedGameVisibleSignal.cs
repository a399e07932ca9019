/*
 * Parameterless signal, dispatched by the startup wait command after the opening sequence settles.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Game.StartupSequence.Signals
{
    public class LoadedGameVisibleSignal : Signal
    {
    }
}
