/*
 * Value-type snapshot of six Unity Profiler memory counters in bytes, all captured together by
 * GetState. The fields are named after the Profiler calls that fill them. MemoryCleaner takes one
 * snapshot before cleaning and one after, and MemoryInfoFormatter prints each before and after
 * pair.
 */
using UnityEngine.Profiling;

namespace BoardKings.LogEvents
{
    public struct MemoryProfiler
    {
        public long GetMonoHeapSizeLong;
        public long GetMonoUsedSizeLong;
        public long GetTempAllocatorSize;
        public long GetTotalAllocatedMemoryLong;
        public long GetTotalReservedMemoryLong;
        public long GetTotalUnusedReservedMemoryLong;

        public static MemoryProfiler GetState()
        {
            var state = new MemoryProfiler
            {
                GetMonoHeapSizeLong = Profiler.GetMonoHeapSizeLong(),
                GetMonoUsedSizeLong = Profiler.GetMonoUsedSizeLong(),
                GetTempAllocatorSize = Profiler.GetTempAllocatorSize(),
                GetTotalAllocatedMemoryLong = Profiler.GetTotalAllocatedMemoryLong(),
                GetTotalReservedMemoryLong = Profiler.GetTotalReservedMemoryLong(),
                GetTotalUnusedReservedMemoryLong = Profiler.GetTotalUnusedReservedMemoryLong()
            };
            return state;
        }
    }
}
