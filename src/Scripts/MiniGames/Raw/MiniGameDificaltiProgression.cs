/*
 * Serializable difficulty setting that maps an iteration count onto a value between Min and Max.
 */
using System;
using UnityEngine;

namespace MiniGames
{
    [Serializable]
    public class MiniGameDificaltiProgression
    {
        public int CurrentIteration;
        public float Speed;
        public float Min = 1;
        public float Max = 2;
        public int MaxIterations = 3;

        /// <summary>
        /// With the defaults, iteration 1 gives 1, iteration 2 gives 1.5, and iteration 3 or more
        /// gives 2; Lerp clamps below Min.
        /// </summary>
        public float GetValueByIteration()
        {
            float valueBase = CurrentIteration - 1;
            float maxIterationCached = MaxIterations - 1;
            return Mathf.Lerp(Min, Max, Mathf.Min(maxIterationCached, valueBase) / maxIterationCached);
        }
    }
}
