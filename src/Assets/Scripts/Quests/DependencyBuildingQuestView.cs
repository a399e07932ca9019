/*
 * Adds nothing to its base; the mediator injects it by this type.
 */
namespace BoardKings.Quests
{
    public class DependencyBuildingQuestView : BaseDependencyBuildingQuestView
    {
    }
}
