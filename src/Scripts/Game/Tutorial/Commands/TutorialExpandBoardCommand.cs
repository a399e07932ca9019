/*
 * Runs the board expansion step. It listens once for the board expand animations to finish and
 * waits for the building quest upgrade. The upgrade shows the quest panel, makes a tutorial fake
 * player the king with 3 rolls to unlock, and shows the main button. Only the end of the expand
 * animations turns the progression indicators on and releases the command. Skipping shows the main
 * button and the indicators without waiting.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Quests;
using BoardKings.Steal;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialExpandBoardCommand : BaseWaitForBuildingQuestCommand, IDisplayBorrower
    {
        [Inject]
        public IKingStealModel KingStealModel { get; private set; }
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public Board.Signals.BoardExpandAnimationsFinishedSignal ExpandAnimationsFinishedSignal { get; private set; }

        protected override void InternalExecute()
        {
            Retain();
            // Subscribed before the upgrade wait starts; AddOnce removes the listener after the
            // first dispatch, and only this callback releases the command.
            ExpandAnimationsFinishedSignal.AddOnce(OnExpansionFinished);
            WaitForBuildingQuest(OnBuildingUpgraded);
        }

        private void OnBuildingUpgraded(Building.ServerResponseBuildingUpgrade upgrade, Building.BuildingUpgradeRequestData buildingUpgradeRequestData)
        {
            ChangeQuestPanelVisibility(true);
            UpdateFakeCarrotKing();
            ChangeMainButtonVisibility(true);
        }

        private void OnExpansionFinished()
        {
            EndStep();
            Release();
        }

        private void UpdateFakeCarrotKing()
        {
            // The king is the tutorial player stored under this fake id, and the rolls-to-unlock
            // count is fixed at 3.
            Player.MinglePlayer carrotKing = TutorialModel.GetTutorialPlayer("TutorialFakeId-1");
            KingStealModel.UpdateKing(carrotKing);
            KingStealModel.UpdateRollsToUnlock(3);
        }

        protected override void SkipStep()
        {
            ChangeMainButtonVisibility(true);
            EndStep();
        }

        private void EndStep()
        {
            ChangeUpgradeInidicatorsVisiblity(true);
        }

        private void ChangeUpgradeInidicatorsVisiblity(bool isVisible)
        {
            DisplayManager.UseDisplayer<Board.IBoardDisplayer>(this, (Board.IBoardDisplayer displayer) =>
            {
                displayer.ChangeProgressionIndicatiorsVisibility(isVisible);
            });
        }

        private void ChangeQuestPanelVisibility(bool show)
        {
            DisplayManager.UseDisplayer<IQuestPanelDisplayer>(this, (IQuestPanelDisplayer displayer) =>
            {
                if (show)
                {
                    displayer.Show();
                }
                else
                {
                    displayer.Hide();
                }
            });
        }
    }
}
