/*
 * Subscribes to Application.lowMemory before the first scene loads. On each warning it runs
 * MemoryCleaner and logs a LowMemoryException with an empty condition through Logger.
 */
using UnityEngine;

namespace BoardKings.LogEvents
{
    public static class LowMemoryTrigger
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void LowMemoryTriggerInitialize()
        {
            Application.lowMemory += OnLowMemory;
        }
        
        private static void OnLowMemory()
        {
            var memoryResult = MemoryCleaner.Clean();
            string memoryInfo = string.Empty;
            Logger.Event(new LowMemoryException(memoryInfo));
        }
    }
}
