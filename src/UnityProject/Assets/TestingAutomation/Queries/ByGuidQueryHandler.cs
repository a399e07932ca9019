/*
 * Base MonoBehaviour for queries that resolve an ID string to objects plus extra data.
 */
using JaldeLia.TestingAutomation.Queries.Extended;
using UnityEngine;

public abstract class ByGuidQueryHandler: MonoBehaviour
{
    public abstract string Name { get; }
    public abstract ExtendedQueryResult[] GetResultsForMultipleObjectsByGuid(string guid);
}
