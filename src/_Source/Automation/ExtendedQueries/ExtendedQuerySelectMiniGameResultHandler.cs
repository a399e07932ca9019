/*
 * Shared base for the mini-game result queries. It finds the first active MonoBehaviour
 * implementing ILayoutGameInputHandler and fakes an input with the requested high or low outcome.
 * It then returns one result on that behaviour's GameObject, or an empty array when none is found.
 */
using System.Linq;
using BoardKings.LayoutGame;
using JaldeLia.TestingAutomation.Queries.Extended;
using UnityEngine;

namespace BoardKings.Automation.ExtendedQueries
{
    public abstract class ExtendedQuerySelectMiniGameResultHandler : ExtendedQueryHandler
    {
        protected ExtendedQueryResult[] GetResults(bool isHigh)
        {
            var scripts = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();        
            var layoutGameInput = scripts.OfType<ILayoutGameInputHandler>().FirstOrDefault();
            if (layoutGameInput == null)
            {
                return new ExtendedQueryResult[0];
            }
        
            layoutGameInput.FakeInputWithResult(isHigh);

            var result = new ExtendedQueryResult(((MonoBehaviour)layoutGameInput).gameObject);
        
            return new[] { result };
        }
    }
}
