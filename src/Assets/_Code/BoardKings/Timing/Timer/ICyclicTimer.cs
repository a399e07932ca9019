using System;

namespace BoardKings.Timing.Timer
{
    public interface ICyclicTimer : IReadOnlyCyclicTimer
    {
        void ResetBase(DateTime utcBaseTime);
    }
}
