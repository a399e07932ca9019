/*
 * Milestone kinds with explicit values Intermediate 1 and MissonEnd 2; no member is 0.
 */
namespace BoardKings.MissonQuest
{
    public enum MilestoneType
    {
        Intermediate = 1,
        MissonEnd = 2,
        
    }
}
