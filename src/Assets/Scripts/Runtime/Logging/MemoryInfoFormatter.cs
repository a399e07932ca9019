/*
 * Builds a text report that compares two memory snapshots. The report gives the game time in whole
 * seconds, then one line per profiler counter with its before and after sizes in binary units.
 */
using System.Text;
using UnityEngine;

namespace BoardKings.LogEvents
{
    public static class MemoryInfoFormatter
    {
        private const long BytesInKiloByte = 1024;
        private const long BytesInMegaByte = 1024 * 1024;
        /// <summary>
        /// 1024*1024*1024 is 1,073,741,824, which is still within int range, so the constant
        /// expression fits.
        /// </summary>
        private const long BytesInGigaByte = 1024 * 1024 * 1024;
        private const float BytesToKiloByte = 1.0f/BytesInKiloByte;
        private const float BytesToMegaByte = 1.0f/BytesInMegaByte;
        private const float BytesToGigaByte = 1.0f/BytesInGigaByte;

        /// <summary>
        /// Picks the largest unit the value reaches and truncates toward zero. For example,
        /// 1,572,864 bytes is 1.5 MiB, shown as 1MiB, while 1023 bytes stays 1023B and negative
        /// values fall through to B.
        /// </summary>
        static string ToString(long bytes)
        {
            if (bytes >= BytesInGigaByte)
            {
                return (int)(bytes * BytesToGigaByte) + "GiB";
            }

            if (bytes >= BytesInMegaByte)
            {
                return (int)(bytes * BytesToMegaByte) + "MiB";
            }

            if (bytes >= BytesInKiloByte)
            {
                return (int)(bytes * BytesToKiloByte) + "KiB";
            }

            return bytes + "B";
        }

        public static string ToString(MemoryProfiler memoryTotalBefore, MemoryProfiler memoryTotalAfter)
        {
            var text = new StringBuilder();
            // AppendLine ends each entry with a newline, and this first entry spans two lines.
            text.AppendLine("MemoryInfo:\nGame Time: " + (int) Time.realtimeSinceStartup);
            // Each counter line reads the label, the before size, a space and the after size.
            text.AppendLine("HeapSize: " + ToString(memoryTotalBefore.GetMonoHeapSizeLong) + " " + ToString(memoryTotalAfter.GetMonoHeapSizeLong));
            text.AppendLine("HeapUsedSize: " + ToString(memoryTotalBefore.GetMonoUsedSizeLong) + " " + ToString(memoryTotalAfter.GetMonoUsedSizeLong));
            text.AppendLine("TempAllocator: " + ToString(memoryTotalBefore.GetTempAllocatorSize) + " " + ToString(memoryTotalAfter.GetTempAllocatorSize));
            text.AppendLine("TotalAllocated: " +  ToString(memoryTotalBefore.GetTotalAllocatedMemoryLong) + " " + ToString(memoryTotalAfter.GetTotalAllocatedMemoryLong));
            text.AppendLine("TotalReserved: " + ToString(memoryTotalBefore.GetTotalReservedMemoryLong) + " " + ToString(memoryTotalAfter.GetTotalReservedMemoryLong));
            text.AppendLine("TotalUnusedReserved: " + ToString(memoryTotalBefore.GetTotalUnusedReservedMemoryLong) + " " + ToString(memoryTotalAfter.GetTotalUnusedReservedMemoryLong));
            return text.ToString();
        }
    }
}
