/*
 * Abstract contract for named queries that take a base object name and a list of extra data
 * requests, returning results for one or many matching objects.
 */
using JaldeLia.TestingAutomation.Queries.Extended;
using System.Collections.Generic;
using UnityEngine;

namespace JaldeLia.TestingAutomation.Queries.Extended
{
    public abstract class BaseTargetedQueryHandler
    {
        public abstract string Name { get; }
        public abstract ExtendedQueryResult[] GetResults(string baseGameObject, List<ExtraDataRequest> extraDataRequested);
        public abstract ExtendedQueryResult[] GetResultsForMultipleObjects(string baseGameObject, List<ExtraDataRequest> extraDataRequestsd);
    }
}
