/*
 * Scripts the tutorial's first trip to another board with a fake visitor. Once the train UI signal
 * fires, the player's name is settled, through an EnterName popup when not logged in to Facebook,
 * and a random-board travel is requested. After the train arrives, a scripted visitor appears,
 * damages a building and leaves via the airport, all through messages sent to
 * TutorialEventProvider. The player then makes five and then two more moves. The step releases
 * only when the player gets back to their own board, restoring train auto-show and the jail fine
 * it had turned off.
 */
using BoardKings.GUI.GetOutOfJailPanel;
using BoardKings.GUI.TrainPanel;
using BoardKings.Mingleboard.Data;
using BoardKings.Mingleboard.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.TrainSystem;
using BoardKings.GUI.TrainPanel.Signals;
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Building;
using BoardKings.Board.Data;
using BoardKings.External.Facebook;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialSecondRemoteVisitCommand : BaseVisitorTutorialCommand, IDisplayBorrower
    {
        /// <summary>
        /// Scripted visitor path: appears at tile 18, moves 5 steps landing on Damage, then 19
        /// steps leaving through the airport.
        /// </summary>
        private const byte OTHER_VISITOR_START_TILE_INDEX = 18;
        private const byte OTHER_VISITOR_STEPS_TO_DAMAGE = 5;
        private const byte OTHER_VISITOR_STEPS_TO_TRAIN = 19;
        private const float OTHER_VISITOR_MOVE_TIME = 2f;
        private const int PLAYER_MOVES_BEFORE_JAIL = 5 ;
        private const int PLAYER_MOVES_BEFORE_LEAVE = 2;

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public ShowTrainUISignal ShowTrainUISignal { get; private set; }
        [Inject]
        public RequestGoToBoardSignal RequestGoToBoardSignal { get; set; }
        [Inject]
        public GotBackToPlayerBoardSignal GotBackToPlayerBoardSignal { get; private set; }
        [Inject]
        public GotToRemoteBoardSignal GotToRemoteBoardSignal { get; private set; }
        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject]
        public IBKFacebookService BKFacebookService { get; set; }
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        private BasePlayer _firstVisitOwnerPlayer;

        protected override void InternalExecute()
        {
            Retain();
            // AddOnce, so only the first train UI display drives the name and travel sequence;
            // train auto-show stays off until OnPlayerGotBack.
            ShowTrainUISignal.AddOnce(SendAutoTrainSelection);
            ChangeTrainAutoShowState(false);
            // No callback is passed; the next stage is driven by ShowTrainUISignal, not by this
            // move.
            WaitForMoves(1);
        }

        private void SendAutoTrainSelection()
        {

            if (!BKFacebookService.IsLoggedIn)
            {
                ClosePopupContext popupContext = new ClosePopupContext();
                // The continuation runs from Finally on the close promise, whatever the popup's
                // outcome.
                popupContext.ClosedPromise.Finally(OnCloseWelcomePopup);
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.EnterName, popupContext, PopupPriorityType.Regular));
            }
            else
            {
                // Logged-in players skip the popup; the chosen name is cleared, so
                // OnCloseWelcomePopup writes an empty name.
                TutorialModel.TutorialState.ChosenPlayerName = string.Empty;
                OnCloseWelcomePopup();
            }
        }

        private void OnCloseWelcomePopup()
        {
            // Copies the name picked in the popup, or the cleared one, to the player model and
            // notifies listeners before travel starts.
            PlayerModel.Name = TutorialModel.TutorialState.ChosenPlayerName;
            PlayerDataChangedSignal.Dispatch();
            // Reuses OTHER_VISITOR_MOVE_TIME (2) as the pause before requesting travel.
            DelayedDispatcher.Dispatch(ShowTrainBeforeSendingRequest, OTHER_VISITOR_MOVE_TIME);
        }

        private void ShowTrainBeforeSendingRequest()
        {
            // Subscribed before the travel request is dispatched, so an arrival raised during that
            // dispatch is still caught.
            TrainSystemService.TrainArrivedToStationSignal.AddOnce(OnPlayerFinishedTravel);
            RequestGoToBoardSignal.Dispatch(new RequestGoToBoardData { TravelToType = TravelType.Random });
        }

        private void OnPlayerFinishedTravel()
        {
            DelayedDispatcher.Dispatch(ShowOtherVisitor, 1f);
        }

        private void ShowOtherVisitor()
        {
            // The first message has no landing action and zero steps, so it only places the
            // visitor at its start tile.
            ResetVisitorPosition(OTHER_VISITOR_START_TILE_INDEX);
            RemotePlayerMoveMessage message = GeneratePlayerMove(RealTimeLandingActionType.None, 0);
            TutorialEventProvider.SendMessage(message);
            DelayedDispatcher.Dispatch(MoveOtherVisitorToDamage, OTHER_VISITOR_MOVE_TIME);
        }

        private void MoveOtherVisitorToDamage()
        {
            RemotePlayerMoveMessage message = GeneratePlayerMove(RealTimeLandingActionType.Damage, OTHER_VISITOR_STEPS_TO_DAMAGE);
            TutorialEventProvider.SendMessage(message);
            DelayedDispatcher.Dispatch(OtherVisitorExitViaAirport, OTHER_VISITOR_MOVE_TIME);
        }

        private void OtherVisitorExitViaAirport()
        {
            RemotePlayerMoveMessage message = GeneratePlayerMove(RealTimeLandingActionType.DidLeaveThroughAirPort, OTHER_VISITOR_STEPS_TO_TRAIN);
            TutorialEventProvider.SendMessage(message);
            // The jail fine stays hidden from here until the player is back on their own board.
            ShowHideJailFine(false);
            // Five player moves are counted before OnPlayerJailed, then two more. The step itself
            // ends on GotBackToPlayerBoardSignal, not on these counts.
            WaitForMoves(PLAYER_MOVES_BEFORE_JAIL, OnPlayerJailed, false);
        }

        private void OnPlayerJailed()
        {
            GotBackToPlayerBoardSignal.AddOnce(OnPlayerGotBack);
            WaitForMoves(PLAYER_MOVES_BEFORE_LEAVE, null, false);
        }

        private void OnPlayerGotBack(BoardData boardData, List<BuildingUpgradeData> quests)
        {
            ChangeTrainAutoShowState(true);
            ShowHideJailFine(true);
            Release();
        }

        protected override BasePlayer GetVisitor()
        {
            // Cached, so every scripted message uses the same cloned player with the same random
            // avatar.
            if (_firstVisitOwnerPlayer != null)
            {
                return _firstVisitOwnerPlayer;
            }

            _firstVisitOwnerPlayer = TutorialModel.GetTutorialPlayer("TutorialFakeId-2").CloneAsPublicBasePlayer();
            _firstVisitOwnerPlayer.Avatar = TutorialModel.GenerateRandomAvatarNonSelected();
            return _firstVisitOwnerPlayer;
        }

        protected override string GetVisitorPublicId()
        {
            // Kept identical to the id passed to GetTutorialPlayer in GetVisitor.
            return "TutorialFakeId-2";
        }

        private void ChangeTrainAutoShowState(bool autoShow)
        {
            // Each borrowed displayer is returned right after the single call that needs it.
            ITrainPanelDisplayer displayer = DisplayManager.BorrowDisplayer<ITrainPanelDisplayer>(this);
            displayer.ChangeAutoShowState(autoShow);
            DisplayManager.ReturnDisplayer(displayer, this);
        }

        private void ShowHideJailFine(bool show)
        {
            IGetOutOfJailDisplayer displayer = DisplayManager.BorrowDisplayer<IGetOutOfJailDisplayer>(this);
            displayer.ChangeFineVisibility(show);
            DisplayManager.ReturnDisplayer(displayer, this);
        }

        protected override void SkipStep()
        {
            // Skipping applies only the chosen name; travel and visitor scripting do not run.
            PlayerModel.Name = TutorialModel.TutorialState.ChosenPlayerName;
        }
    }
}
