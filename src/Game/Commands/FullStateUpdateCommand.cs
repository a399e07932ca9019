/*
 * Applies a full server state snapshot to the local models. Execute runs four steps in order:
 * resources and position, remote tile distribution, board, then quests. Each step touches only the
 * response fields that are present, so null or valueless fields leave local state as it is.
 * Signals are dispatched after resource, position and board changes so listeners can refresh.
 */
using BoardKings.Board;
using BoardKings.Board.DeltaUtils;
using BoardKings.Game.Communication;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using strange.extensions.command.impl;
using BoardKings.Board.Signals;
using MideRel.Logs;

namespace BoardKings.Game.Commands
{
	public class FullStateUpdateCommand : Command
	{
		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IQuestModel QuestModel { get; private set; }

		[Inject]
		public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

		[Inject]
		public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }


		[Inject]
		public MockBaseStateResponse ParamMockBaseStateResponse { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }


		public override void Execute()
		{
			UpdateResources();
			UpdateServer();
			UpdateBoard();
			UpdateQuests();
		}

		private void UpdateResources()
		{
			if (ParamMockBaseStateResponse.FullPlayerResources.HasValue)
			{
				PlayerModel.SetPlayerResources(ParamMockBaseStateResponse.FullPlayerResources.Value);
				PlayerDataChangedSignal.Dispatch();
			}
			
			// The position is set directly and PlayerHardMovedSignal is raised; this command
			// performs no step-by-step movement.
			if (ParamMockBaseStateResponse.NewPlayerPosition.HasValue)
			{
				PlayerModel.CurrentOnBoardIndex = ParamMockBaseStateResponse.NewPlayerPosition.Value;
				PlayerHardMovedSignal.Dispatch();
			}
		}

		private void UpdateServer()
		{
			if (ParamMockBaseStateResponse.FullRemoteBoardTileData != null)
			{
				BoardModel.CurrenMingleTileTypeDistribution = ParamMockBaseStateResponse.FullRemoteBoardTileData;
			}
		}

		private void UpdateBoard()
		{
			if (ParamMockBaseStateResponse.FullPlayerBoard != null)
			{
				// The hashes and the delta are used only for the log lines. The local board is not
				// edited here; the remote board is handed on through BoardDataLoadedSignal
				// instead.
				var localHashKey = Communication.HashingUtils.HashString(BoardModel.BoardData.GetDataString());
				var remoteHashkey = Communication.HashingUtils.HashString(ParamMockBaseStateResponse.FullPlayerBoard.GetDataString());
				var delta = new BoardDataDelta(BoardModel.BoardData, ParamMockBaseStateResponse.FullPlayerBoard);
				BKLoggingService.Log("Performing full state update on Board: Local board hash: " + localHashKey + ", remote board hash: " + remoteHashkey, LogLevelType.Warn);
				BKLoggingService.Log("FULL STATE UPDATE: " + delta, LogLevelType.Error);
				// True when the remote board has the same public id as the board the model already
				// holds, which tells listeners whether the snapshot refers to that board.
				var isTargetBoard = BoardModel.PublicBoardId == ParamMockBaseStateResponse.FullPlayerBoard.PublicBoardId;
				BoardDataLoadedSignal.Dispatch(ParamMockBaseStateResponse.FullPlayerBoard, isTargetBoard, BoardInitializationType.FullStateUpdate);
			}	
		}

		private void UpdateQuests()
		{
			if (ParamMockBaseStateResponse.FullQuests != null)
			{
				// The quest list is copied to an array and passed on as the building upgrade data.
				QuestModel.SetBuildingUpgradeData(ParamMockBaseStateResponse.FullQuests.ToArray(), false);
			}
		}
	}
}
