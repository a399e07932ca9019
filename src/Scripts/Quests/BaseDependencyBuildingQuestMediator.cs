/*
 * Extends building quest mediation so affordability is recomputed on every player data change,
 * feeding the view a copy of the player's resources and the active progression quest's current
 * progress.
 */
namespace BoardKings.Quests
{
    public abstract class BaseDependencyBuildingQuestMediator : BaseBuildingQuestMediator
    {
        public override void OnRegister()
        {
            base.OnRegister();
            PlayerDataChangedSignal.AddListener(SetupViewAffordability);
        }

        public override void OnRemove()
        {
            PlayerDataChangedSignal.RemoveListener(SetupViewAffordability);
            base.OnRemove();
        }

        protected override void UpdateViewAffordability()
        {
            MediatedBaseBuildingQuestView.UpdateAvailableFunds(PlayerModel.GetPlayerResourcesClone(), this.QuestModel.ActiveProgressionQuest.CurrentProgress);
        }
    }
}
