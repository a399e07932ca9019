/*
 * Shows a double-rounds banner on another player's board when the visit grants more than one
 * round, and passes the round count to the train system service. The count comes from the login
 * response on a direct load, or from the go-to-board success response after a train click. On the
 * train path, showing is deferred to the camera-reset signal. Mini-games hide the banner, and
 * their finish signal shows it again. Travel back hides the banner and resets the flags, along
 * with the service's RoundsCount.
 */
using strange.extensions.mediation.impl;
using BoardKings.TrainSystem;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Board.Data;
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Mingleboard.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Game.Session;
using BoardKings.TrainSystem.Signals;
using BoardKings.Building.Signals;
using BoardKings.MiniGames.Signals;

namespace BoardKings.Mingleboard
{
    public class DoubleRoundsMediator : Mediator
    {
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }
        [Inject]
        public IBoardModel BoardModel { get; private set; }
        [Inject]
        public ISessionModel SessionModel { get; private set; }
        [Inject]
        public DoubleRoundsView DoubleRoundsView { get; private set; }
        [Inject]
        public TrainUIPlayerButtonClickedSignal TrainUIPlayerButtonClickedSignal { get; private set; }
        [Inject]
        public StartTravelBackToOwnBoardTrainSequenceSignal StartTravelBackToOwnBoardTrainSequenceSignal { get; private set; }
        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }
        [Inject]
        public ResponseGoToBoardFailedSignal ResponseGoToBoardFailedSignal { get; private set; }
        [Inject]
        public ResponseGoToBoardSuccessSignal ResponseGoToBoardSuccessSignal { get; private set; }
        [Inject]
        public PlayBuildingDestroyMiniGameSignal BuildingDestroyedSignal { get; private set; }
        [Inject]
        public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; private set; }
        [Inject]
        public PiggyBankAttackedSignal PiggyBankAttackedSignal { get; private set; }
        [Inject]
        public MiniGameFinishedSignal MiniGameFinishedSignal { get; private set; }

        /// <summary>
        /// Set by a train click until CleanUp; it stops OnBoardDataLoaded from using the login
        /// response.
        /// </summary>
        private bool _cameFromTrain;
        /// <summary>
        /// Set on a failed go-to-board response; it keeps ShowDoubleRounds from showing until the
        /// next train click or CleanUp.
        /// </summary>
        private bool _goToBoardFailed;
        private bool _miniGameStarted;
        /// <summary>
        /// True only when the last count set was above 1; CleanUp does not reset it, so it holds
        /// until the next SetRoundsAmount.
        /// </summary>
        private bool _shouldShowDoubleRounds;

        public override void OnRegister()
        {
            TrainUIPlayerButtonClickedSignal.AddListener(OnTrainPlayerSelected);
            ResponseGoToBoardFailedSignal.AddListener(OnGoToBoardFailed);
            BoardDataLoadedSignal.AddListener(OnBoardDataLoaded);
            ResponseGoToBoardSuccessSignal.AddListener(OnGoToBoardSuccess);
            BuildingTakenOverDuringAttackSignal.AddListener(OnMiniGameStarted);
            PiggyBankAttackedSignal.AddListener(OnMiniGameStarted);
            BuildingDestroyedSignal.AddListener(OnMiniGameStarted);
            MiniGameFinishedSignal.AddListener(OnMiniGameFinished);
        }

        public override void OnRemove()
        {
            TrainUIPlayerButtonClickedSignal.RemoveListener(OnTrainPlayerSelected);
            ResponseGoToBoardFailedSignal.RemoveListener(OnGoToBoardFailed);
            BoardDataLoadedSignal.RemoveListener(OnBoardDataLoaded);
            ResponseGoToBoardSuccessSignal.RemoveListener(OnGoToBoardSuccess);
            BuildingTakenOverDuringAttackSignal.RemoveListener(OnMiniGameStarted);
            PiggyBankAttackedSignal.RemoveListener(OnMiniGameStarted);
            BuildingDestroyedSignal.RemoveListener(OnMiniGameStarted);
            MiniGameFinishedSignal.RemoveListener(OnMiniGameFinished);
        }

        /// <summary>
        /// Unlike the revenge panel, the banner is hidden here for any inactive attack on another
        /// board, with no further condition.
        /// </summary>
        private void OnMiniGameStarted(byte buildingIndex, bool isInactive)
        {
            if (!isInactive || BoardModel.IsOwnBoard)
                return;

            _miniGameStarted = true;
            DoubleRoundsView.ResetToDefault();
        }

        /// <summary>
        /// Reopens only if OnMiniGameStarted hid the banner; ShowDoubleRounds still checks the
        /// failure and count flags.
        /// </summary>
        private void OnMiniGameFinished()
        {
            if (!_miniGameStarted)
                return;

            _miniGameStarted = false;
            ShowDoubleRounds();
        }

        /// <summary>
        /// On a direct load, the count comes from the login response and the banner may show at
        /// once. On the train path, the count comes from OnGoToBoardSuccess and showing waits for
        /// the camera signal.
        /// </summary>
        private void OnBoardDataLoaded(BoardData boardData, bool isReaload, BoardInitializationType initializationType)
        {
            if (BoardModel.IsOwnBoard)
                return;

            if (!_cameFromTrain)
            {
                SetRoundsAmount(SessionModel.LastLoginResponse.RoundsCount);
                ShowDoubleRounds();
            }
            StartTravelBackToOwnBoardTrainSequenceSignal.AddOnce(GoBackToLocalBoard);
        }

        /// <summary>
        /// The show is queued whatever the count; ShowDoubleRounds reads _shouldShowDoubleRounds
        /// when the camera signal fires, so the count set by then decides.
        /// </summary>
        private void OnTrainPlayerSelected(TrainPlayerClickData unused)
        {
            _goToBoardFailed = false;
            _cameFromTrain = true;
            TrainSystemService.CameraMovedToDefaultAfterPlayerUnloadSignal.AddOnce(ShowDoubleRounds);
        }

        private void OnGoToBoardSuccess(RequestGoToBoardData unused, ServerResponseGoToBoard response)
        {
            SetRoundsAmount(response.RoundsCount);
        }

        /// <summary>
        /// Example: a count of 2 sets the flag, writes "2" to every label and stores 2 on the
        /// service; a count of 1 or 0 leaves the flag false, so the banner stays hidden.
        /// </summary>
        private void SetRoundsAmount(int roundsCount)
        {
            _shouldShowDoubleRounds = roundsCount > 1;
            DoubleRoundsView.SetRoundsAmount(roundsCount);
            TrainSystemService.RoundsCount = roundsCount;
        }

        private void OnGoToBoardFailed(ServerResponseGoToBoard unused)
        {
            _goToBoardFailed = true;
        }

        private void ShowDoubleRounds()
        {
            if (_goToBoardFailed || !_shouldShowDoubleRounds)
                return;

            DoubleRoundsView.ShowDoubleRounds();
        }

        /// <summary>
        /// The banner is hidden before the state is reset; the board data and upgrade list are
        /// ignored.
        /// </summary>
        private void GoBackToLocalBoard(BoardData boardData, List<BuildingUpgradeData> buildingsUpgradeData)
        {
            DoubleRoundsView.ResetToDefault();
            CleanUp();
        }
        
        /// <summary>
        /// The service's count returns to 0 on the way back to the player's own board.
        /// </summary>
        private void CleanUp()
        {
            _cameFromTrain = false;
            _goToBoardFailed = false;
            _miniGameStarted = false;
            TrainSystemService.RoundsCount = 0;
        }
    }
}
