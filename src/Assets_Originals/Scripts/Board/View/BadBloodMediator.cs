/*
 * Shows and hides the revenge ("bad blood") panel while the player is on someone else's board, and
 * reacts to signals for train clicks, board loads, mini-games and the trip home. The revenge end
 * timestamp comes from one of two places. A train player click supplies it and sets
 * _cameFromTrain. Otherwise the last login response supplies it when board data loads. On a
 * foreign board with a timestamp, the mediator wires both profile pictures, starts the view's
 * countdown and shows the panel; after a train arrival, showing waits for the camera-moved signal
 * instead. Mini-games on inactive buildings hide the panel until they finish, and the trip home
 * hides it and resets all four state fields.
 */
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.GUI;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.Player;
using BoardKings.Timing;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using System.Collections.Generic;
using BoardKings.TrainSystem;
using BoardKings.Game.Session;
using BoardKings.Timing.Timer;
using BoardKings.Player.Profile;
using BoardKings.MiniGames.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Mingleboard.Signals;
using UnityEngine;

namespace BoardKings.Board
{
	public class BadBloodMediator : strange.extensions.mediation.impl.Mediator
	{

		[Inject]
		public TrainSystem.ITrainSystemService TrainSystemService { get; private set; }
		[Inject]
		public Game.Session.ISessionModel SessionModel { get; private set; }
		[Inject]
		public IBoardModel BoardModel { get; set; }
		[Inject]
		public Player.IPlayerModel PlayerModel { get; set; }
		[Inject]
		public Player.Profile.IProfilePictureProvider ProfilePictureProvider { get; private set; }
		[Inject]
		public Timing.IServerTimeTranslator ServerTimeTranslator { get; private set; }
		[Inject]
		public ITimerRunner TimerRunner { get; private set; }
		[Inject]
		public BadBloodView BadBloodView { get; private set; }
		[Inject]
		public GUI.TrainPanel.Signals.TrainUIPlayerButtonClickedSignal TrainUIPlayerButtonClickedSignal { get; set; }
		[Inject]
		public TrainSystem.Signals.StartTravelBackToOwnBoardTrainSequenceSignal StartTravelBackToOwnBoardTrainSequenceSignal { get; private set; }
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
		/// True from a train player click until CleanUp; while set, a board load keeps the clicked
		/// timestamp instead of reading the login response, and leaves showing the panel to the
		/// camera-moved signal.
		/// </summary>
		private bool _cameFromTrain = false;
		/// <summary>
		/// Null means no revenge window; every path that opens the panel or sets up the timer
		/// checks HasValue first.
		/// </summary>
		private long? _revengeTimeEndTimeStamp = null;
		/// <summary>
		/// Set by a failed go-to-board response; while set, StartBadBloodUI does nothing, including
		/// the deferred call from the camera signal. Cleared by the next train click or CleanUp.
		/// </summary>
		private bool _goToBoardFailed = false;
		/// <summary>
		/// Records that a mini-game hid the panel, so that only that mini-game's finish shows it
		/// again.
		/// </summary>
		private bool _miniGameStarted = false;

		private Sprite _removePlayerSprite;
		private Sprite _playerSprite;

        public override void OnRegister()
        {
			TrainUIPlayerButtonClickedSignal.AddListener(OnTrainUIPlyaerClicked);
			this.BoardDataLoadedSignal.AddListener(OnBoardDataLoaded);
			this.ResponseGoToBoardFailedSignal.AddListener(OnGoToBoardFailed);
			// The view needs the time translator and timer runner before SetUpTimer, which the
			// handlers below call.
			this.BadBloodView.Initilize(ServerTimeTranslator, TimerRunner);

			this.BuildingTakenOverDuringAttackSignal.AddListener(OnMiniGameStarted);
			this.PiggyBankAttackedSignal.AddListener(OnMiniGameStarted);
			this.BuildingDestroyedSignal.AddListener(OnMiniGameStarted);
			this.MiniGameFinishedSignal.AddListener(ONMiniGameFinished);
		}

		public override void OnRemove()
		{
			TrainUIPlayerButtonClickedSignal.RemoveListener(OnTrainUIPlyaerClicked);
			this.ResponseGoToBoardFailedSignal.RemoveListener(OnGoToBoardFailed);
			this.BoardDataLoadedSignal.RemoveListener(OnBoardDataLoaded);

			this.BuildingTakenOverDuringAttackSignal.RemoveListener(OnMiniGameStarted);
			this.PiggyBankAttackedSignal.RemoveListener(OnMiniGameStarted);
			this.BuildingDestroyedSignal.RemoveListener(OnMiniGameStarted);
			this.MiniGameFinishedSignal.RemoveListener(ONMiniGameFinished);
		}

		/// <summary>
		/// Shared by three mini-game signals. The panel is hidden only when a revenge window
		/// exists, the building is inactive and the board is not the player's own.
		/// </summary>
		private void OnMiniGameStarted(byte buildingIndex, bool isInactive)
		{
			if (_revengeTimeEndTimeStamp.HasValue && isInactive && !BoardModel.IsOwnBoard)
			{
				_miniGameStarted = true;
				CloseBadBloodUI();
			}
		}

		private void ONMiniGameFinished()
		{
			if (_revengeTimeEndTimeStamp.HasValue && _miniGameStarted)
			{
				_miniGameStarted = false;
				// The timer is set up again because closing the panel stops the view's timer once
				// the exit animation ends.
				this.BadBloodView.SetUpTimer(_revengeTimeEndTimeStamp.Value);
				StartBadBloodUI();
			}
		}

		private void OnBoardDataLoaded(BoardData boardData, bool isReaload, BoardInitializationType boardInitializationType)
		{
			if (BoardModel.IsOwnBoard)
			{
				return;
			}

			// Without a train click the timestamp comes from the login response; after a train
			// click, the value stored by OnTrainUIPlyaerClicked is kept.
			if (!_cameFromTrain)
			{
				_revengeTimeEndTimeStamp = SessionModel.LastLoginResponse.RevengeTimeEndTimeStamp;
			}

			if (!_revengeTimeEndTimeStamp.HasValue)
			{
				return;
			}

			SetPlayersSprites();
			this.BadBloodView.SetUpTimer(_revengeTimeEndTimeStamp.Value);
			// After a train arrival the panel is shown by
			// CameraMovedToDefaultAfterPlayerUnloadSignal, registered in OnTrainUIPlyaerClicked.
			if (!_cameFromTrain)
			{ 
				StartBadBloodUI();
			}
			// AddOnce runs GoBackToLocalBoard only on the next return-trip sequence, which hides
			// the panel and resets state.
			StartTravelBackToOwnBoardTrainSequenceSignal.AddOnce(GoBackToLocalBoard);
		}

		private void SetPlayersSprites()
		{
			// Sprites reach the view through the loaders' UpdateSprite callbacks rather than a
			// return value.
			var opponentLoader = ProfilePictureProvider.GetProfilePictureLoader(BoardModel.BoardOwner);
			opponentLoader.UpdateSprite = this.BadBloodView.SetRemotePlayerImage;

			var ownLoader = ProfilePictureProvider.GetProfilePictureLoader(PlayerModel.GetPlayerDataClone());
			ownLoader.UpdateSprite = this.BadBloodView.SetPlayerImage;
		}

		private void OnTrainUIPlyaerClicked(GUI.TrainPanel.PlayerList.TrainPlayerClickData trainPlayerClickData)
		{
			// A new click clears an earlier failure so it cannot block this trip's panel.
			_goToBoardFailed = false;
			_cameFromTrain = true;
			// The stored timestamp is overwritten even with null, so a click on a player without
			// revenge clears any previous window.
			_revengeTimeEndTimeStamp = trainPlayerClickData.RevengeTimeEndTimeStamp;

			if (trainPlayerClickData.RevengeTimeEndTimeStamp.HasValue)
			{
				this.TrainSystemService.CameraMovedToDefaultAfterPlayerUnloadSignal.AddOnce(StartBadBloodUI);
			}
		}

		private void OnGoToBoardFailed(ServerResponseGoToBoard serverResponseGoToBoard)
		{
			_goToBoardFailed = true;
		}

		private void StartBadBloodUI()
		{
			if (_goToBoardFailed)
			{
				return;
			}
			BadBloodView.ShowBadBloodUI(true);
		}

		/// <summary>
		/// Both parameters are ignored; only the event itself matters.
		/// </summary>
		private void GoBackToLocalBoard(BoardData boardData, List<Building.BuildingUpgradeData> BuildingsUpgradeData)
		{
			CloseBadBloodUI();
			CleanUp();
		}

		private void CloseBadBloodUI()
		{
			BadBloodView.ShowBadBloodUI(false);
		}

		/// <summary>
		/// Restores the initial values, so the next board load reads the login response again.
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
