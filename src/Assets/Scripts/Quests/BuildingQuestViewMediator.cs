/*
 * Binds the regular building quest view to the shared building quest mediator, treats every
 * upgrade as affordable, and feeds the view the player's current resources.
 */
namespace BoardKings.Quests
{
    public class BuildingQuestViewMediator : BaseBuildingQuestMediator
    {
        [Inject]
        public BuildingQuestView MediatedBuildingQuestView { get; set; }

        protected override BaseBuildingQuestView MediatedBaseBuildingQuestView
        {
            get
            {
                return MediatedBuildingQuestView;
            }
        }

        protected override void UpdateViewAffordability()
        {
            MediatedBuildingQuestView.UpdateAvailableFunds(PlayerModel.GetPlayerResourcesClone());
        }

        protected override bool CanAffordUpgrade(BuildingQuestData questData)
        {
            return true;
        }
    }
}
