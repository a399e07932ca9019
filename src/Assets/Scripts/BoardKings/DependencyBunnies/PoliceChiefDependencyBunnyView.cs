/*
 * Police chief bunny view, reporting QuestBunnyType.PoliceChief as its bunny type.
 */
using BoardKings.QuestBunnies;

namespace BoardKings.DependencyBunnies
{
    public class PoliceChiefDependencyBunnyView : BaseActorBunnyView
    {
        public override QuestBunnyType BunnyType => QuestBunnyType.PoliceChief;
    }
}
