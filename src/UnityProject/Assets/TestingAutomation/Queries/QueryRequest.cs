/*
 * Request fields filled by JSON deserialization; ExtraDataRequests holds inner arrays of two or
 * four strings.
 */
namespace JaldeLia.TestingAutomation.Queries
{
    public class QueryRequest
    {
        public QueryType QueryType;

        public string QueryString;

        public string MemberComponentName;

        public string[] ReadMembers;
        public string[][] ExtraDataRequests;
    }
}
