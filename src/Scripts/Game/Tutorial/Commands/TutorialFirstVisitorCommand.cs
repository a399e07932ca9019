/*
 * Runs the first visitor step. After the player's first local move a visitor is placed on tile 12
 * and the camera zooms to it. After a 1 second pause the visitor occupies a tile 3 steps on while
 * the camera returns to default. It then moves 6, 4 and 3 steps at 2 second intervals before
 * leaving through the airport. The command is released once two separate events have both reported
 * in, in either order: the visitor's occupy move and the end of the player's next move.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Player;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialFirstVisitorCommand : BaseVisitorTutorialCommand, IDisplayBorrower
    {
        /// <summary>
        /// Number of ReportFinish calls needed before release: one from the occupy move and one
        /// from the player's next move.
        /// </summary>
        private const int FINISHES_COUNT = 2;

        private const byte VISITOR_START_TILE_INDEX = 12;
        private const byte VISITOR_STEPS_TO_OCCPUY = 3;
        private const byte VISITOR_STEPS_FIRST_MOVE = 6;
        private const byte VISITOR_STEPS_SECOND_MOVE = 4;
        private const byte VISITOR_STEPS_TO_TRAIN = 3;
        private const float VISITOR_TIME_TO_MOVE = 2f;
        private const float PAUSE_FOR_EFFECT_VISITOR = 1f;

        private BasePlayer _visitorPlayer;
        private int _finishCounter;

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        protected override void InternalExecute()
        {
            Retain();
            WaitForMoves(1, OnPlayerFinishedMoves, local: true);
        }

        private void OnPlayerFinishedMoves()
        {
            CreateVisitor();
            ZoomIntoVisitor();
            // Registered right after the visitor is created, so the player's move can finish
            // before or after the visitor's occupy move.
            WaitForMoves(1, OnPlayerMovesRanOut);
        }

        private void ZoomIntoVisitor()
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, (ITutorialEffectsManagerDisplayer displayer) =>
            {
                StartMoveCamera(displayer.FirstVisitorCameraDirectionData, immediate: false, () => DelayedDispatcher.Dispatch(StartVisitorMovement, PAUSE_FOR_EFFECT_VISITOR));
            });
        }

        private void StartVisitorMovement()
        {
            MoveVisitorToOccupy();
            ReturnCameraToDefault();
        }

        private void OnPlayerMovesRanOut()
        {
            ReportFinish();
        }

        private void CreateVisitor()
        {
            ResetVisitorPosition(VISITOR_START_TILE_INDEX);
            TutorialEventProvider.SendMessage(GeneratePlayerMove(RealTimeLandingActionType.None, 0));
        }

        private void MoveVisitorToOccupy()
        {
            var message = GeneratePlayerMove(RealTimeLandingActionType.Occupy, VISITOR_STEPS_TO_OCCPUY);
            // The occupy message subtracts the mock login base building score from the board
            // owner's score.
            message.BoardOwnerScoreDelta = -MockLoginSettings.GetDefaultLoginSettings().BaseBuildingScore;
            TutorialEventProvider.SendMessage(message);

            DelayedDispatcher.Dispatch(MoveVisitor, VISITOR_TIME_TO_MOVE);
            // This counts as the first finish even though the visitor keeps moving; the remaining
            // moves run on the dispatcher, possibly after the release.
            ResumePlayerGame();
        }

        private void MoveVisitor()
        {
            TutorialEventProvider.SendMessage(GeneratePlayerMove(RealTimeLandingActionType.None, VISITOR_STEPS_FIRST_MOVE));
            DelayedDispatcher.Dispatch(MoveVisitorAgain, VISITOR_TIME_TO_MOVE);
        }

        private void MoveVisitorAgain()
        {
            TutorialEventProvider.SendMessage(GeneratePlayerMove(RealTimeLandingActionType.None, VISITOR_STEPS_SECOND_MOVE));
            DelayedDispatcher.Dispatch(MoveVisitorToExit, VISITOR_TIME_TO_MOVE);
        }

        private void MoveVisitorToExit()
        {
            TutorialEventProvider.SendMessage(GeneratePlayerMove(RealTimeLandingActionType.DidLeaveThroughAirPort, VISITOR_STEPS_TO_TRAIN));
            ReportToAnalytics(new Analytics.Events.BKAnalyticsEventTutorial(Analytics.TutorialEventType.TutorialFirstVisitorLeft));
        }

        protected override BasePlayer GetVisitor()
        {
            if (_visitorPlayer != null)
            {
                return _visitorPlayer;
            }

            _visitorPlayer = TutorialModel.GetTutorialPlayer("TutorialFakeId-1").CloneAsBasePlayer();
            _visitorPlayer.Avatar = TutorialModel.GenerateRandomAvatarNonSelected();
            return _visitorPlayer;
        }

        protected override string GetVisitorPublicId()
        {
            return "TutorialFakeId-1";
        }

        private void ResumePlayerGame()
        {
            ReportFinish();
        }

        private void ReportFinish()
        {
            // Example: if the player's move ends first, the counter reaches 1 and nothing happens;
            // the occupy move then brings it to 2 and releases. The == check releases only once,
            // since a third call would go past 2.
            _finishCounter++;

            if (_finishCounter == FINISHES_COUNT)
            {
                Release();
            }
        }

        protected override void SkipStep()
        {
        }
    }
}
