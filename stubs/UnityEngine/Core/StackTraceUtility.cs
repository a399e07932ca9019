// Stand-in for Unity's engine (UnityEngine): StackTraceUtility.
namespace UnityEngine
{
    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => System.Environment.StackTrace;
    }
}
