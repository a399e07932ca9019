/*
 * Counts fixed-length cycles from a base time, using the clock each subclass supplies through Now.
 * The cycle count, the time to the next boundary and the time since the last one all come from the
 * ticks elapsed since BaseTime.
 */
using System;

namespace BoardKings.Timing.Timer
{
    /// <summary>
    /// A clock of fixed cycles counted from a base time.
    /// </summary>
    public abstract class BaseTimer
    {
        protected readonly TimeSpan Interval;

        protected DateTime BaseTime;

        protected BaseTimer(double intervalInSeconds, DateTime baseTime)
        {
            // Clamped to at least one millisecond, so the tick divisions below never divide by
            // zero, even for a zero or negative interval.
            Interval = TimeSpan.FromSeconds(Math.Max(intervalInSeconds, 0.001));
            BaseTime = baseTime;
        }

        protected abstract DateTime Now { get; }

        public int CyclesSinceBase
        {
            get
            {
                long elapsed = (Now - BaseTime).Ticks;
                // Before the base time the count is 0; after it, the count is whole cycles. For
                // example, 25 s elapsed with a 10 s interval gives 2.
                return elapsed <= 0 ? 0 : (int)(elapsed / Interval.Ticks);
            }
        }

        public virtual TimeSpan TimeToNextTick
        {
            get
            {
                long elapsed = (Now - BaseTime).Ticks;
                if (elapsed < 0)
                {
                    return TimeSpan.FromTicks(-elapsed);
                }
                // With 25 s elapsed and a 10 s interval this gives 5 s. Exactly on a boundary it
                // gives a full interval, never zero.
                return TimeSpan.FromTicks(Interval.Ticks - elapsed % Interval.Ticks);
            }
        }

        // how long since the last cycle ended (or since the base time, in the first cycle)
        public TimeSpan TimeSinceLastTick
        {
            get { return Interval - TimeToNextTick; }
        }

        public virtual void ResetBase(DateTime utcBaseTime)
        {
            BaseTime = utcBaseTime;
        }

        public void ResetCycleCount()
        {
            // Moves the base forward by whole cycles, so the count restarts at 0 and the phase is
            // kept. At 25 s elapsed with a 10 s interval, the base advances 20 s and 5 s still
            // remain.
            BaseTime = BaseTime.AddTicks(CyclesSinceBase * Interval.Ticks);
        }
    }
}
