/*
 * Reacts to a failed go-to-board response. Only an InvalidRequest result starts the train sequence
 * back to the player's own board, and every other status returns without action. The sequence
 * receives a clone of the current board data and a list built from the quest model's building
 * upgrade copy, so changes to either do not reach the models.
 */
using BoardKings.Board;
using BoardKings.Game.Communication;
using BoardKings.Mingleboard.Data;
using BoardKings.Quests;
using BoardKings.TrainSystem.Signals;
using strange.extensions.command.impl;
using System.Linq;

namespace BoardKings.Mingleboard.Commands
{
	public class ResponseGoToBoardFailedCommand : Command
	{
		#region Injections

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IQuestModel QuestModel { get; private set; }

		[Inject]
		public StartTravelBackToOwnBoardTrainSequenceSignal StartTravelBackToOwnBoardTrainSequenceSignal { get; private set; }

		[Inject]
		public ServerResponseGoToBoard ParamServerResponseGoToBoard { get; private set; }

		#endregion

		#region Public Methods

		public override void Execute()
		{
			if (ParamServerResponseGoToBoard.Result != ServerResponseStatusType.InvalidRequest)
				return;

			StartTravelBackToOwnBoardTrainSequenceSignal.Dispatch(BoardModel.BoardData.Clone(), QuestModel.CopyBuildingUpgradeData().ToList());
		}
		#endregion
	}
}
