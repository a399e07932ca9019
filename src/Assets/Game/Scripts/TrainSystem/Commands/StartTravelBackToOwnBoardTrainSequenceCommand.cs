using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;

namespace BoardKings.TrainSystem.Commands
{
    // The train's sequence home (the player reached the remote board's train station, left the jail, or the travel failed):
    // the train departs into its loop, the player's own board is built again (GotBackToPlayerBoardCommand, with the board and
    // quests the server sent), the loop ends at the local station and the train finally departs from the local board.
    public class StartTravelBackToOwnBoardTrainSequenceCommand : Command
    {
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public GotBackToPlayerBoardSignal GotBackToPlayerBoardSignal { get; private set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public BoardData ParamBoardData { get; private set; }

        [Inject]
        public List<BuildingUpgradeData> ParamQuests { get; private set; }

        public override void Execute()
        {
            Retain();
            TrainSystemService.IsOnTrain = true;
            TrainSystemService.TrainStationMinglePlayerSign.ShowHidePanel(false);
            TrainSystemService.TrainLoopStartedSignal.AddOnce(OnTrainInLoop);
            TrainSystemService.StartSequenceDepartToLocalBoard.Dispatch();
        }

        private void OnTrainInLoop()
        {
            BoardCreationFinishedSignal.AddOnce(OnOwnBoardBuilt);
            GotBackToPlayerBoardSignal.Dispatch(ParamBoardData, ParamQuests);
        }

        private void OnOwnBoardBuilt()
        {
            TrainSystemService.TrainArrivedToStationSignal.AddOnce(OnTrainArrivedAtLocalStation);
            TrainSystemService.EndTrainLoopSignal.Dispatch();
        }

        private void OnTrainArrivedAtLocalStation()
        {
            TrainSystemService.IsOnTrain = false;
            TrainSystemService.TravelToRemoteData = null;
            TrainSystemService.FinallyDepartTrainFromLocalBoard.Dispatch();
            Release();
        }
    }
}
