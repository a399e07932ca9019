using System;

namespace BoardKings.Timing.Timer
{
    /// <summary>
    /// A cyclic timer that fires nothing: it answers, on demand, how long remains to its next cycle.
    /// </summary>
    public class PassiveCyclicTimer : BaseTimer, ICyclicTimer
    {
        public PassiveCyclicTimer(double passedSecondsSinceBase, double cycleDurationInSeconds)
            : base(cycleDurationInSeconds, DateTime.UtcNow.AddSeconds(-passedSecondsSinceBase))
        {
        }

        protected override DateTime Now
        {
            get { return DateTime.UtcNow; }
        }
    }
}
