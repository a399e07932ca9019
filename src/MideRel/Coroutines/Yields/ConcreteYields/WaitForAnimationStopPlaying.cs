/*
 * Yield instruction that keeps the enclosing coroutine waiting while a Unity Animation reports
 * isPlaying, and finishes on the first step where it no longer plays.
 */
using System.Collections;

using UnityEngine;

namespace MideRel.Coroutines.Yields.ConcereteYields
{
    public class WaitForAnimationStopPlaying : JBYieldInstruction
    {
        private readonly Animation _animation;

        public WaitForAnimationStopPlaying(Animation animation)
        {
            _animation = animation;
            // Coroutine is filled here so the State setter and MoveNext always have an enumerator
            // to read; Start later swaps in a fresh one from GetCoroutineFunction.
            Current = Coroutine = CheckAnimationPlaying();
        }

        private IEnumerator CheckAnimationPlaying()
        {
            while (_animation.isPlaying)
            {
                yield return true;
            }
        }

        protected override IEnumerator GetCoroutineFunction()
        {
            return CheckAnimationPlaying();
        }
    }
}
