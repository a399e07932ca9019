/*
 * Runs the first remote visit step as a chain of callbacks. Automatic train display is switched
 * off, and the first time the train UI shows, a random travel request is sent 2 seconds later.
 * After the player's train arrives and 3 more moves pass, a tutorial visitor is placed on tile 12.
 * One second later it is moved 5 steps into jail through the tutorial event provider. The step
 * then waits for the next train arrival, restores automatic train display and releases.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.TrainPanel;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Mingleboard.Signals;
using BoardKings.Player;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.TrainSystem;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialFirstRemoteVisitCommand : BaseVisitorTutorialCommand, IDisplayBorrower
    {
        /// <summary>
        /// Visitor placement and movement values: the start tile, the steps to the jail, and the
        /// delay in seconds between the placement and jail messages.
        /// </summary>
        private const byte VISITOR_START_TILE_INDEX = 12;
        private const byte VISITOR_STEPS_TO_JAIL = 5;
        private const int MOVES_TO_SHOW_OTHER_VISITOR = 3;
        private const float VISITOR_TIME_TO_JAIL = 1f;
        private const float TRAIN_DISPLAY_LOOP_TIME = 2f;

        /// <summary>
        /// Cached visitor, so every generated move uses the same player and avatar.
        /// </summary>
        private BasePlayer _visitOwnerPlayer;

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public ShowTrainUISignal ShowTrainUISignal { get; private set; }

        [Inject]
        public RequestGoToBoardSignal RequestGoToBoardSignal { get; set; }

        protected override void InternalExecute()
        {
            Retain();
            ShowTrainUISignal.AddOnce(SendAutoTrainSelection);
            ChangeTrainAutoShowState(false);
            // There is no callback here; progress comes from the ShowTrainUISignal listener above.
            WaitForMoves(1, null, local: true);
        }

        private void SendAutoTrainSelection()
        {
            DelayedDispatcher.Dispatch(ShowTrainBeforeSendingRequest, TRAIN_DISPLAY_LOOP_TIME);
        }

        private void ShowTrainBeforeSendingRequest()
        {
            // The arrival listener is attached before the travel request is dispatched, and
            // AddOnce makes it fire for this arrival only.
            TrainSystemService.TrainArrivedToStationSignal.AddOnce(OnPlayerFinishedTravel);
            RequestGoToBoardSignal.Dispatch(new RequestGoToBoardData { TravelToType = TravelType.Random });
        }

        private void OnPlayerFinishedTravel()
        {
            WaitForMoves(MOVES_TO_SHOW_OTHER_VISITOR, ShowOtherVisitor, false);
        }

        private void ShowOtherVisitor()
        {
            ResetVisitorPosition(VISITOR_START_TILE_INDEX);
            // A zero-step move with no landing action puts the visitor on the board at the reset
            // tile before it walks.
            RemotePlayerMoveMessage message = GeneratePlayerMove(RealTimeLandingActionType.None, 0);
            TutorialEventProvider.SendMessage(message);

            DelayedDispatcher.Dispatch(MoveOtherVisitorToCop, VISITOR_TIME_TO_JAIL);
        }

        private void MoveOtherVisitorToCop()
        {
            RemotePlayerMoveMessage message = GeneratePlayerMove(RealTimeLandingActionType.EnterJail, VISITOR_STEPS_TO_JAIL);
            TutorialEventProvider.SendMessage(message);
            ResumePlayer();
        }

        private void ResumePlayer()
        {
            // A second AddOnce on the same signal; this arrival is the one that ends the step.
            TrainSystemService.TrainArrivedToStationSignal.AddOnce(OnGotBack);
            WaitForMoves(1, null, false);
        }

        private void OnGotBack()
        {
            ChangeTrainAutoShowState(true);
            Release();
        }

        private void ChangeTrainAutoShowState(bool autoShow)
        {
            ITrainPanelDisplayer trainPanelDisplayer = DisplayManager.BorrowDisplayer<ITrainPanelDisplayer>(this);
            trainPanelDisplayer.ChangeAutoShowState(autoShow);
            DisplayManager.ReturnDisplayer<ITrainPanelDisplayer>(trainPanelDisplayer, this);
        }

        protected override void SkipStep()
        {
        }

        protected override BasePlayer GetVisitor()
        {
            // Built once: a public clone of the fake tutorial player with a random avatar other
            // than the selected one. Its id matches GetVisitorPublicId.
            if (_visitOwnerPlayer != null)
            {
                return _visitOwnerPlayer;
            }

            _visitOwnerPlayer = TutorialModel.GetTutorialPlayer("TutorialFakeId-2").CloneAsPublicBasePlayer();
            _visitOwnerPlayer.Avatar = TutorialModel.GenerateRandomAvatarNonSelected();
            return _visitOwnerPlayer;
        }

        protected override string GetVisitorPublicId()
        {
            return "TutorialFakeId-2";
        }
    }
}
