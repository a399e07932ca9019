/*
 * Yield instruction that keeps a coroutine waiting for a given number of steps by counting down a
 * field on each MoveNext.
 */
using System.Collections;

namespace MideRel.Coroutines.Yields.ConcereteYields
{
    public class WaitForFrameCount : JBYieldInstruction
    {
        private int _count;

        public WaitForFrameCount(int count)
        {
            _count = count;
            Current = Coroutine = Count();
        }

        private IEnumerator Count()
        {
            // With count 3 the loop yields at 2, 1 and 0 and ends when the counter hits -1; a
            // count of zero or less ends on the first step.
            while (--_count >= 0)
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
