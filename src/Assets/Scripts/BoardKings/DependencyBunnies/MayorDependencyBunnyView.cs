/*
 * Mayor bunny view, which only reports QuestBunnyType.Mayor as its type.
 */
using BoardKings.QuestBunnies;

namespace BoardKings.DependencyBunnies
{
    public class MayorDependencyBunnyView : BaseActorBunnyView
    {
        public override QuestBunnyType BunnyType => QuestBunnyType.Mayor;
    }
}
