/*
 * Shows a revenge countdown panel while the player is on another player's board, and hides it
 * again on the way back. The end timestamp comes from one of two places: a train player click,
 * which arrives before the board loads, or the last login response when the board loads without a
 * train click. The fields carry state across these signal handlers. They record where the visit
 * started, the timestamp, whether going to the board failed, and whether a mini-game hid the
 * panel. CleanUp resets all of them when the travel-back signal fires. Mini-games hide the panel,
 * and their finish signal restarts the timer and shows it again.
 */
using strange.extensions.mediation.impl;
using BoardKings.TrainSystem;
using strange.extensions.signal.impl;
using BoardKings.Timing;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Game;
using BoardKings.Game.Session;
using BoardKings.Board;
using BoardKings.Timing.Timer;
using BoardKings.TrainSystem.Signals;
using UnityEngine;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Board.Signals;
using System.Collections.Generic;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.Mingleboard.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Board.Data;
using BoardKings.MiniGames.Signals;


namespace BoardKings.Mingleboard
{
    public class BadBloodMediator : Mediator
    {
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }
        [Inject]
        public ISessionModel SessionModel { get; private set; }
        [Inject]
        public IBoardModel BoardModel { get; set; }
        [Inject]
        public IPlayerModel PlayerModel { get; set; }
        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }
        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }
        [Inject]
        public ITimerRunner TimerRunner { get; private set; }
        [Inject]
        public BadBloodView BadBloodView { get; private set; }
        [Inject]
        public TrainUIPlayerButtonClickedSignal TrainUIPlayerButtonClickedSignal { get; set; }
        [Inject]
        public StartTravelBackToOwnBoardTrainSequenceSignal StartTravelBackToOwnBoardTrainSequenceSignal { get; private set; }
        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; set; }
        [Inject]
        public ResponseGoToBoardFailedSignal ResponseGoToBoardFailedSignal { get; private set; }
        [Inject]
        public PlayBuildingDestroyMiniGameSignal BuildingDestroyedSignal { get; set; }
        [Inject]
        public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; private set; }
        [Inject]
        public PiggyBankAttackedSignal PiggyBankAttackedSignal { get; private set; }
        [Inject]
        public MiniGameFinishedSignal MiniGameFinishedSignal { get; private set; }

        /// <summary>
        /// Set by a train click and kept until CleanUp; it tells OnBoardDataLoaded that the
        /// timestamp and the deferred show have already been set up by the train path.
        /// </summary>
        private bool _cameFromTrain;
        /// <summary>
        /// Null means no revenge window, and then the panel is neither set up nor shown; a value is
        /// the server end time passed to the view's SetUpTimer.
        /// </summary>
        private long? _revengeTimeEndTimeStamp;
        /// <summary>
        /// Blocks StartBadBloodUI after the server rejects going to the board; it is cleared by the
        /// next train click or by CleanUp.
        /// </summary>
        private bool _goToBoardFailed;
        /// <summary>
        /// Marks that the panel was hidden for a mini-game, so ONMiniGameFinished only reopens it
        /// in that case.
        /// </summary>
        private bool _miniGameStarted;
        private Sprite _removePlayerSprite;
        private Sprite _playerSprite;


        public override void OnRegister()
        {
            TrainUIPlayerButtonClickedSignal.AddListener(OnTrainUIPlyaerClicked);
            BoardDataLoadedSignal.AddListener(OnBoardDataLoaded);
            ResponseGoToBoardFailedSignal.AddListener(OnGoToBoardFailed);
            // The view must get the translator and runner before any SetUpTimer call, because the
            // ticker is created through them.
            BadBloodView.Initilize(ServerTimeTranslator, TimerRunner);
            // The three attack signals share one handler because each carries a building index and
            // an inactive flag.
            BuildingTakenOverDuringAttackSignal.AddListener(OnMiniGameStarted);
            PiggyBankAttackedSignal.AddListener(OnMiniGameStarted);
            BuildingDestroyedSignal.AddListener(OnMiniGameStarted);
            MiniGameFinishedSignal.AddListener(ONMiniGameFinished);
        }

        public override void OnRemove()
        {
            TrainUIPlayerButtonClickedSignal.RemoveListener(OnTrainUIPlyaerClicked);
            ResponseGoToBoardFailedSignal.RemoveListener(OnGoToBoardFailed);
            BoardDataLoadedSignal.RemoveListener(OnBoardDataLoaded);
            BuildingTakenOverDuringAttackSignal.RemoveListener(OnMiniGameStarted);
            PiggyBankAttackedSignal.RemoveListener(OnMiniGameStarted);
            BuildingDestroyedSignal.RemoveListener(OnMiniGameStarted);
            MiniGameFinishedSignal.RemoveListener(ONMiniGameFinished);
        }
        /// <summary>
        /// Hides the panel only when a revenge window exists, the board is not the player's own,
        /// and isInactive is true; otherwise the flag stays as it was.
        /// </summary>
        private void OnMiniGameStarted(byte buildingIndex, bool isInactive)
        {
            if (_revengeTimeEndTimeStamp.HasValue && isInactive && !BoardModel.IsOwnBoard)
            {                
                _miniGameStarted = true;
                CloseBadBloodUI();
            }
        }

        /// <summary>
        /// Closing the view stops its ticker once the exit animation finishes, so the timer is set
        /// up again before the panel is reopened.
        /// </summary>
        private void ONMiniGameFinished()
        {
            if (_revengeTimeEndTimeStamp.HasValue && _miniGameStarted)
            {
                _miniGameStarted = false;
                BadBloodView.SetUpTimer(_revengeTimeEndTimeStamp.Value);
                StartBadBloodUI();
            }
        }

        /// <summary>
        /// On a direct load (no train click), the timestamp is read from the login response and the
        /// panel opens at once. On the train path, the timestamp from the click is used and opening
        /// waits for the camera signal subscribed in OnTrainUIPlyaerClicked.
        /// </summary>
        private void OnBoardDataLoaded(BoardData boardData, bool isReaload, BoardInitializationType boardInitializationType)
        {
            if (BoardModel.IsOwnBoard)
                return;

            if (!_cameFromTrain)
            {
                _revengeTimeEndTimeStamp = SessionModel.LastLoginResponse.RevengeTimeEndTimeStamp;
            }

            if (!_revengeTimeEndTimeStamp.HasValue)
                return;

            SetPlayersSprites();
            BadBloodView.SetUpTimer(_revengeTimeEndTimeStamp.Value);

            if (!_cameFromTrain)
            {
                StartBadBloodUI();
            }
            // Registers the reset for the next travel back to the player's own board, and only
            // after a revenge window was found.
            StartTravelBackToOwnBoardTrainSequenceSignal.AddOnce(GoBackToLocalBoard);
        }

        /// <summary>
        /// The view receives each portrait through an UpdateSprite callback on the loader, not
        /// through a returned value.
        /// </summary>
        private void SetPlayersSprites()
        {
            var profileLoader = ProfilePictureProvider.GetProfilePictureLoader(BoardModel.BoardOwner);
            profileLoader.UpdateSprite = BadBloodView.SetRemotePlayerImage;

            profileLoader = ProfilePictureProvider.GetProfilePictureLoader(PlayerModel.GetPlayerDataClone());
            profileLoader.UpdateSprite = BadBloodView.SetPlayerImage;
        }

        /// <summary>
        /// Clears any failure left from an earlier attempt and stores the click's timestamp ahead
        /// of the board load; this may overwrite the timestamp with null.
        /// </summary>
        private void OnTrainUIPlyaerClicked(TrainPlayerClickData trainPlayerClickData)
        {
            _goToBoardFailed = false;
            _cameFromTrain = true;
            _revengeTimeEndTimeStamp = trainPlayerClickData.RevengeTimeEndTimeStamp;
            if (trainPlayerClickData.RevengeTimeEndTimeStamp.HasValue)
            {
                // Showing is deferred until the camera returns to default after the previous board
                // is unloaded.
                TrainSystemService.CameraMovedToDefaultAfterPlayerUnloadSignal.AddOnce(StartBadBloodUI);                
            }
        }

        /// <summary>
        /// Only sets the flag, so a show already queued on the camera signal returns without
        /// opening the panel.
        /// </summary>
        private void OnGoToBoardFailed(ServerResponseGoToBoard serverResponseGoToBoard)
        {
            _goToBoardFailed = true;
        }

        private void StartBadBloodUI()
        {
            if (_goToBoardFailed)
                return;

            BadBloodView.ShowBadBloodUI(true);
        }

        /// <summary>
        /// Both parameters are ignored; the panel closes before the state is reset.
        /// </summary>
        private void GoBackToLocalBoard(BoardData boardData, List<BuildingUpgradeData> BuildingsUpgradeData)
        {
            CloseBadBloodUI();
            CleanUp();
        }
        private void CloseBadBloodUI()
        {
            BadBloodView.ShowBadBloodUI(false);
        }

        /// <summary>
        /// After this, the next non-train board load reads the timestamp from the login response
        /// again.
        /// </summary>
        private void CleanUp()
        {
            _cameFromTrain = false;
            _revengeTimeEndTimeStamp = null;
            _goToBoardFailed = false;
            _miniGameStarted = false;
        }
    }
}
