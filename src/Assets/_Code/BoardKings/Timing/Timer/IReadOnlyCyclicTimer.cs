/*
 * Reads how long a cyclic timer has until its next tick and how long since its last one.
 */
using System;

namespace BoardKings.Timing.Timer
{
    public interface IReadOnlyCyclicTimer
    {
        TimeSpan TimeToNextTick { get; }

        TimeSpan TimeSinceLastTick { get; }
    }
}
