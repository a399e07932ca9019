/*
 * Adds resetting the base time to the read-only cyclic timer view.
 */
using System;

namespace BoardKings.Timing.Timer
{
    public interface ICyclicTimer : IReadOnlyCyclicTimer
    {
        TimeSpan TimeSinceLastTick { get; }

        void ResetBase(DateTime utcBaseTime);
    }
}
