/*
 * Holds the perk timer settings received at boot and works out which timer is in effect for each
 * perk type. ActiveInGameTimers builds a new dictionary on every read, from InGameTimers and the
 * current tick timestamp.
 */
namespace BoardKings.LoginSettings
{
    using System.Linq;
    using System.Collections.Generic;
    using BoardKings.Timing;
    using MideRel.Extensions;
    using DataObjects.Timers;

    /// <summary>
    /// The timers settings received at boot.
    /// </summary>
    [System.Serializable]
    public class PerksTimersSettings
    {
        /// <summary>
        /// Gets or sets the timers for all types of perks
        /// </summary>
        public Dictionary<PerkTimerType, ExtendedTimerData> InGameTimers { get; set; }

        public int SecondsToCountUntilTimerEnds { get; set; }

        public Dictionary<PerkTimerType, SimpleTimerData> ActiveInGameTimers
        {
            get
            {
                var activeTimers = new Dictionary<PerkTimerType, SimpleTimerData>();

                // A null or empty InGameTimers gives an empty dictionary, never null.
                if (this.InGameTimers.IsNullOrEmpty())
                {
                    return activeTimers;
                }

                var timeNow = TimestampUtil.GetCurrentTimestampInTicks();
                foreach (var timerItem in this.InGameTimers)
                {
                    if (timerItem.Value.AllTimers.IsNullOrEmpty())
                    {
                        // A type with no timer list is passed through as a whole, without any time
                        // check.
                        activeTimers.Add(timerItem.Key, timerItem.Value);
                        continue;
                    }

                    // Both bounds are strict, so a timer starting or ending exactly now is not
                    // active.
                    var activeTypeTimers = timerItem.Value.AllTimers.Where(timer =>
                        timer.EndTimeStamp > timeNow && timer.StartTimeStamp < timeNow).OrderBy(item => item.EndTimeStamp).ToList();
                    
                    if (activeTypeTimers.IsNullOrEmpty())
                    {
                        // A type whose timers are all expired or not yet started is left out.
                        continue;
                    }

                    // The list is sorted by end time, so this takes the timer that ends latest:
                    // timers ending at 100 and 200 give the one ending at 200.
                    activeTimers.Add(timerItem.Key, activeTypeTimers.Last());
                }
        
                return activeTimers;
            }
        }
    }
}
