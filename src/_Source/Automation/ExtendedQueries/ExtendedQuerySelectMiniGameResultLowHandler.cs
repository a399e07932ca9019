/*
 * Automation query "SelectMiniGameResultLow", the counterpart of the high query, forcing the
 * current layout mini-game to the low result.
 */
using BoardKings.LayoutGame;
using JaldeLia.TestingAutomation.Queries.Extended;
using UnityEngine;

namespace BoardKings.Automation.ExtendedQueries
{
    public class ExtendedQuerySelectMiniGameResultLowHandler : ExtendedQuerySelectMiniGameResultHandler
    {
        public override string Name { get { return "SelectMiniGameResultLow"; } }
    
        public override ExtendedQueryResult[] GetResults()
        {
            return GetResults(false);
        }
    }
}
