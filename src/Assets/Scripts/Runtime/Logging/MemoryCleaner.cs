/*
 * Takes a memory snapshot, forces garbage collection, unloads unused Unity assets, then takes a
 * second snapshot.
 */
using System;
using UnityEngine;
using UnityEngine.Profiling;

namespace BoardKings.LogEvents
{
    public static class MemoryCleaner
    {
        public static MemoryCleanResult Clean()
        {
            var memoryTotalBefore = MemoryProfiler.GetState();

            GC.Collect();
            // Finalizers run between the two collections, so the objects they release can be
            // reclaimed by the second pass.
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Resources.UnloadUnusedAssets();

            var memoryTotalAfter = MemoryProfiler.GetState();

            return new MemoryCleanResult
            {
                Before = memoryTotalBefore,
                After = memoryTotalAfter,
            };
        }
    }
}
