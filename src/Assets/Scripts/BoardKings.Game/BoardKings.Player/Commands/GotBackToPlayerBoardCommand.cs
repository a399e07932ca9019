/*
 * Returns the player to their own board after a trip elsewhere. It first ends any active travel in
 * analytics, then clears the remote owner and its tile distribution from the board model. Next it
 * asks the theme provider to prioritize the board's tile theme and the selected dice theme. Once
 * that promise resolves, it dispatches the board data, and when board creation finishes it loads
 * the passed-in building upgrade quests.
 */
using BoardKings.Analytics;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Inventory;
using BoardKings.Quests;
using BoardKings.Themes;
using strange.extensions.command.impl;
using System.Collections.Generic;

namespace BoardKings.Player.Commands
{
	public class GotBackToPlayerBoardCommand : Command
	{
		public GotBackToPlayerBoardCommand()
		{
		}

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IQuestModel QuestModel { get; private set; }

		[Inject]
		public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

		[Inject]
		public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public BoardData ParamBoardData { get; private set; }

		[Inject]
		public List<BuildingUpgradeData> ParamQuests { get; private set; }

		[Inject]
		public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

		public override void Execute()
		{
			ReportToAnalytics();

			// The owner and the distribution are cleared before the reload, so nothing reads the
			// remote board's values while the own board is being built.
			BoardModel.BoardOwner = null;
			BoardModel.CurrenMingleTileTypeDistribution = null;

			Themes.ContentData.ThemeData tileTheme = InventoryModel.InventoryData.GetThemeData(ParamBoardData.Skin);
			Themes.ContentData.ThemeData diceTheme = InventoryModel.InventoryData.GetDiceTheme(InventoryModel.SelectedDiceId);

			ThemeAssetsProvider.PrioritizeThemes(new[] { tileTheme, diceTheme }).Then(() =>
			{
				BoardDataLoadedSignal.Dispatch(ParamBoardData, false, BoardInitializationType.GotBackToOwnBoard);
				// The handler is attached once, after the data is dispatched, so the quests are
				// set only after this board's creation completes.
				BoardCreationFinishedSignal.AddOnce(OnBoardCreationFinished);
			});
		}

		private void OnBoardCreationFinished()
		{
			// Quests are applied with the second argument false, unlike the silent load in
			// MovePlayerFinishedCommand.
			QuestModel.SetBuildingUpgradeData(ParamQuests.ToArray(), false);
		}

		private void ReportToAnalytics()
		{
            if (!BKAnalyticsManager.IsInTravel)
            {
                return;
            }

			// EndTravel(false) is called only when a travel is active.
			BKAnalyticsManager.EndTravel(false);
		}
	}
}
