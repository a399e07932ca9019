/*
 * Yield instruction that waits until Unity's scaled game time passes a deadline computed once, in
 * the constructor.
 */
using System;
using System.Collections;

using UnityEngine;

namespace MideRel.Coroutines.Yields.ConcereteYields
{
    public class WaitForTime : JBYieldInstruction
    {
        private readonly float _finishedTime;

        public WaitForTime(float seconds)
        {
            // Zero is accepted and gives a deadline already reached, so the wait ends on the first
            // step.
            if (seconds < 0)
            {
                throw new Exception("WaitForSeconds must receive a positive number.");
            }

            // The clock starts at construction, not at Start, so time spent before starting
            // counts; 2 seconds built at Time.time 10 ends on the first step at or after 12.
            _finishedTime = Time.time + seconds;

            Current = Coroutine = Count();
        }

        private IEnumerator Count()
        {
            while (Time.time < _finishedTime)
            {
                yield return true;
            }
        }

        protected override IEnumerator GetCoroutineFunction()
        {
            return Count();
        }
    }
}
