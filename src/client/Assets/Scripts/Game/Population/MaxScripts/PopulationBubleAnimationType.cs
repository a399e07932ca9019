/*
 * Speech bubble animation kinds: BubleReaction at 0 and BubleTolk at 1.
 */
namespace BoardKings.Population.MaxScripts
{
    public enum PopulationBubleAnimationType
    {
        BubleReaction = 0,
        BubleTolk = 1
    }
}
