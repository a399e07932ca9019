/*
 * Holds a set of perk timer types and an array of perk types forming a combination.
 */
#region using statements

using System.Collections.Generic;

#endregion

namespace BoardKings.FreeEconomy {
    public class FreeEconomyPerksContext {
        public HashSet<LoginSettings.PerkTimerType> PerksList;

        public LoginSettings.PerkTimerType[] HyperPowerCombination;
    }
}
