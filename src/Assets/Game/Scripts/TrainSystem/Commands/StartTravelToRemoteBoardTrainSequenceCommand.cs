using BoardKings.Board;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Mingleboard.Signals;
using BoardKings.Player.Profile;
using BoardKings.TrainSystem.Signals;
using RSG;
using strange.extensions.command.impl;

namespace BoardKings.TrainSystem.Commands
{
    // The train's sequence to another player's board (the player landed on the train station, or logged in there): the train
    // enters the local board's station and the train panel offers the targets (random, revenge, friends). Once a target is
    // chosen the train departs into its loop; when the target's board is built (ResponseGoToBoardSuccessCommand) the loop ends,
    // the train arrives at that board's station and the player gets off there, under its owner's sign. A failed travel ends
    // here: ResponseGoToBoardFailedCommand takes the player home.
    public class StartTravelToRemoteBoardTrainSequenceCommand : Command
    {
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public SelectAttackTargetSignal SelectAttackTargetSignal { get; private set; }

        [Inject]
        public ShowTrainUISignal ShowTrainUISignal { get; private set; }

        [Inject]
        public RequestGoToBoardSignal RequestGoToBoardSignal { get; private set; }

        [Inject]
        public GotToRemoteBoardSignal GotToRemoteBoardSignal { get; private set; }

        [Inject]
        public ResponseGoToBoardFailedSignal ResponseGoToBoardFailedSignal { get; private set; }

        [Inject]
        public TrainSequenceFinallyArrivedRemoteBoardSignal TrainSequenceFinallyArrivedRemoteBoardSignal { get; private set; }

        [Inject]
        public TravelToRemoteBoardData ParamTravelToRemoteBoardData { get; private set; }

        private Promise _trainInLoop;
        private Promise _remoteBoardBuilt;

        public override void Execute()
        {
            Retain();
            TrainSystemService.IsOnTrain = true;
            TrainSystemService.TravelToRemoteData = ParamTravelToRemoteBoardData;
            TrainSystemService.TrainArrivedToStationSignal.AddOnce(OnTrainArrivedAtLocalStation);
            TrainSystemService.TrainEnterLocalBoardStation.Dispatch();
        }

        private void OnTrainArrivedAtLocalStation()
        {
            RequestGoToBoardSignal.AddOnce(OnTargetSelected);
            SelectAttackTargetSignal.Dispatch(ParamTravelToRemoteBoardData);
            ShowTrainUISignal.Dispatch();
        }

        private void OnTargetSelected(RequestGoToBoardData requestGoToBoardData)
        {
            _trainInLoop = new Promise();
            _remoteBoardBuilt = new Promise();
            TrainSystemService.TrainLoopStartedSignal.AddOnce(_trainInLoop.Resolve);
            GotToRemoteBoardSignal.AddOnce(_remoteBoardBuilt.Resolve);
            ResponseGoToBoardFailedSignal.AddOnce(OnTravelFailed);
            Promise.All(_trainInLoop, _remoteBoardBuilt).Then(OnTrainInLoopWithRemoteBoardBuilt);
            TrainSystemService.StartSequenceDepartToRemoteBoard.Dispatch();
        }

        private void OnTrainInLoopWithRemoteBoardBuilt()
        {
            ResponseGoToBoardFailedSignal.RemoveListener(OnTravelFailed);
            TrainSystemService.TrainArrivedToStationSignal.AddOnce(OnTrainArrivedAtRemoteStation);
            TrainSystemService.EndTrainLoopSignal.Dispatch();
        }

        private void OnTrainArrivedAtRemoteStation()
        {
            TrainSystemService.TrainStationMinglePlayerSign.UpdateTitle(BoardModel.BoardOwner, ProfilePictureProvider);
            TrainSystemService.TrainStationMinglePlayerSign.ShowHidePanel(true);
            TrainSystemService.IsOnTrain = false;
            TrainSystemService.CameraMovedToDefaultAfterPlayerUnloadSignal.Dispatch();
            TrainSequenceFinallyArrivedRemoteBoardSignal.Dispatch();
            Release();
        }

        private void OnTravelFailed(ServerResponseGoToBoard response)
        {
            TrainSystemService.TrainLoopStartedSignal.RemoveListener(_trainInLoop.Resolve);
            GotToRemoteBoardSignal.RemoveListener(_remoteBoardBuilt.Resolve);
            Release();
        }
    }
}
