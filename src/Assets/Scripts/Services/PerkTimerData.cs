/*
 * Holds a perk timer's elapsed and remaining time in whole seconds.
 */
using MideRel.Logs;
using strange.extensions.signal.impl;

namespace BoardKings.Services
{
    public class PerkTimerData
    {
        public int SecondsSinceTimerStart { get; set; }
        public int SecondsUntilTimerEnd { get; set; }
    }
}
