/*
 * Automation query "SelectMiniGameResultHigh", which forces the current layout mini-game to the
 * high result through the shared base.
 */
using JaldeLia.TestingAutomation.Queries.Extended;

namespace BoardKings.Automation.ExtendedQueries
{
    public class ExtendedQuerySelectMiniGameResultHighHandler : ExtendedQuerySelectMiniGameResultHandler
    {
        public override string Name { get { return "SelectMiniGameResultHigh"; } }
    
        public override ExtendedQueryResult[] GetResults()
        {
            return GetResults(true);
        }
    }
}
