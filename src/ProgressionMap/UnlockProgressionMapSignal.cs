/*
 * Parameterless strange signal type with no members of its own.
 */
using strange.extensions.signal.impl;

namespace BoardKings.ProgressionMap
{
    public class UnlockProgressionMapSignal : Signal
    {
    }
}
