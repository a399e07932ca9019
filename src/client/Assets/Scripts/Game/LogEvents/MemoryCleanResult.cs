/*
 * Pairs two MemoryProfiler values, Before and After, as one memory clean result.
 */
namespace BoardKings.LogEvents {
    public struct MemoryCleanResult {
        public MemoryProfiler Before;
        public MemoryProfiler After;
    }
}
