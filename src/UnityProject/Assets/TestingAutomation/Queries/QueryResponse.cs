/*
 * Serialized answer: one QueryResult per found object, or a single result holding only log text
 * for a Logs query.
 */
using System.Collections.Generic;

namespace JaldeLia.TestingAutomation.Queries
{
    public class QueryResponse
    {
        public QueryResult[] Results;

        public QueryResponse(QueryResult[] results)
        {
            Results = results;
        }
    }

    public class QueryResult
    {
        public string FullName;
        public string ShortName;
        public bool Visibile;
        public string Tag;
        public int[] ScreenPosition;
        public Dictionary<string, string> Members;
        public string Logs;

        /// <summary>
        /// Shows only the short name, for example "Result[Button]".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Result[{0}]", ShortName);
        }
    }
}
