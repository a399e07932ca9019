/*
 * Enumerates eight query kinds, from lookups by name, type, tag or GUID to logs.
 */
namespace JaldeLia.TestingAutomation.Queries
{
    public enum QueryType
    {
        ByShorName,
        ByType,
        ByTag,
        Extended,
        TargetedByType,
        TargetedByName,
        Logs,
        ByGuid
    }
}
