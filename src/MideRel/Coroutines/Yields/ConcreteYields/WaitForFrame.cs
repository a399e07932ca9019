/*
 * Frame-count wait fixed at a count of one: the base loop yields once, then ends on the next step.
 */
namespace MideRel.Coroutines.Yields.ConcereteYields
{
    public class WaitForFrame : WaitForFrameCount
    {
        public WaitForFrame() : base(1)
        {
        }
    }
}
