/*
 * Plugs the dependency building quest view into the shared dependency quest mediator by exposing
 * it as the base view.
 */
namespace BoardKings.Quests
{
    public class DependencyBuildingQuestMediator : BaseDependencyBuildingQuestMediator
    {
        [Inject]
        public DependencyBuildingQuestView MediatedDependencyBuildingQuestView { get; private set; }

        protected override BaseBuildingQuestView MediatedBaseBuildingQuestView
        {
            get
            {
                return MediatedDependencyBuildingQuestView;
            }
        }
    }
}
