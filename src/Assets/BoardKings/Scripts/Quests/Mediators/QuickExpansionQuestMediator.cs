/*
 * Mediates the quick-expansion quest view on top of the base building-quest mediator. It passes
 * the player's resource snapshot to the view on each affordability update and treats every upgrade
 * as affordable.
 */
using BoardKings.Building;
using BoardKings.Economy;

namespace BoardKings.Quests
{
    public class QuickExpansionQuestMediator : BaseBuildingQuestMediator
    {
        [Inject]
        public QuickExpansionQuestView MediatedBuildingQuestView { get; set; }


        #region AbstractMethods

        protected override BaseBuildingQuestView MediatedBaseBuildingQuestView
        {
            get { return MediatedBuildingQuestView; }
        }

        protected override void UpdateViewAffordability()
        {
            MediatedBuildingQuestView.UpdateAvailableFunds(ResourcesModel.GetPlayerResourcesClone());
        }

        protected override bool CanAffordUpgrade( BuildingUpgradeData upgradeData )
        {
            // No check is made; any upgrade data passes.
            return true;
        }

        #endregion
    }
}
