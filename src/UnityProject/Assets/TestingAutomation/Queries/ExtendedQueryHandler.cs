/*
 * Base for named queries that QueryEngine runs by name to get results with extra data.
 */
namespace JaldeLia.TestingAutomation.Queries.Extended
{
    public abstract class ExtendedQueryHandler
    {
        public abstract string Name { get; }
        public abstract ExtendedQueryResult[] GetResults();
    }
}
