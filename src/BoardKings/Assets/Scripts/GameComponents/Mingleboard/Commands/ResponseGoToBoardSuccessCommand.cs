/*
 * Applies a successful go-to-board response in two phases. First it sets the session's travel
 * number and the player's tile index. It then asks the theme provider to prioritize the remote
 * board's skin theme and the server-chosen dice theme. Once that promise resolves, it switches the
 * dice, loads the remote board, moves the player, reports analytics and dispatches the arrival
 * signal. Retain and Release keep the command alive across the asynchronous wait.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Dice.Signals;
using BoardKings.Game.Communication;
using BoardKings.Game.Session;
using BoardKings.Inventory;
using BoardKings.Mingleboard.Data;
using BoardKings.Mingleboard.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using BoardKings.Themes.ContentData;
using strange.extensions.command.impl;
using BoardKings.Themes;

namespace BoardKings.Mingleboard.Commands
{
	public class ResponseGoToBoardSuccessCommand : Command
	{
		#region Injections

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public ISessionModel SessionModel { get; private set; }

		[Inject]
		public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

		[Inject]
		public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public RequestGoToBoardData ParamRequestGoToBoardData { get; private set; }

		[Inject]
		public ServerResponseGoToBoard ParamServerResponseGoToBoard { get; private set; }

		[Inject]
		public GotToRemoteBoardSignal GotToRemoteBoardSignal { get; private set; }

		[Inject]
		public DiceIdChangedSignal DiceIdChangedSignal { get; set; }

		[Inject]
		public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

		[Inject]
		public IInventoryModel InventoryModel { get; private set; }

		#endregion

		#region Public Methods

		public override void Execute()
		{
			UpdateSessionModel();
			// The tile index is written before the themes load, but the player is only moved onto
			// it by the hard-move signal after the board is set up.
			UpdatePlayerModel();

			ThemeData boardTheme = InventoryModel.InventoryData.GetThemeData(ParamServerResponseGoToBoard.OtherPlayerBoard.Skin);
			ThemeData diceTheme = InventoryModel.InventoryData.GetDiceTheme(ParamServerResponseGoToBoard.CurrentDice);

			// Without Retain, the command would be released when Execute returns, before the Then
			// callback runs. Release is called only at the end of that callback, so the command
			// stays retained until the theme promise resolves.
			Retain();
			ThemeAssetsProvider.PrioritizeThemes(new[] { boardTheme, diceTheme })
				.Then(() =>
					  {
					  	UpdateDiceModel();
					  	SetupBoard();
					  	// the player's tile is the remote board's: the player is placed on it once that board is set up
					  	PlayerHardMovedSignal.Dispatch();
					  	ReportToAnalytics();
					  	GotToRemoteBoardSignal.Dispatch();
					  	Release();
					  });
		}

		#endregion

		#region Private Methods

		private void UpdateSessionModel()
		{
			SessionModel.TravelNumber = ParamServerResponseGoToBoard.TravelNumber;
		}

		/// <summary>
		/// The owner and tile distribution are assigned before BoardDataLoadedSignal fires, so
		/// listeners that handle the newly loaded board already see the remote owner and tiles.
		/// </summary>
		private void SetupBoard()
		{
			BoardModel.BoardOwner = ParamServerResponseGoToBoard.OwnerPlayerData;
			BoardModel.CurrenMingleTileTypeDistribution = ParamServerResponseGoToBoard.RemoteBoardTileData;

			BoardDataLoadedSignal.Dispatch(ParamServerResponseGoToBoard.OtherPlayerBoard, false, BoardInitializationType.ArrivalToMingle);
		}

		private void UpdatePlayerModel()
		{
			PlayerModel.CurrentOnBoardIndex = ParamServerResponseGoToBoard.CurrentTilePosition;
		}

		private void UpdateDiceModel()
		{
			DiceIdChangedSignal.Dispatch(ParamServerResponseGoToBoard.CurrentDice);
		}

		/// <summary>
		/// The travel type and suggested flag come from the original request, because the response
		/// does not carry them. The bonus percentages come from the response.
		/// </summary>
		private void ReportToAnalytics()
		{
			BKAnalyticsManager.BeginTravel(ParamRequestGoToBoardData.TravelToType, ParamRequestGoToBoardData.IsSuggested);
			BKAnalyticsManager.TravelStatistics.BonusPercentages = ParamServerResponseGoToBoard.BonusPercentages;

			BKAnalyticsComplexPeopleUpdateEvent bkAnalyticsComplexEvent = new BKAnalyticsComplexPeopleUpdateEvent();
			// The add action increments the person's TotalTravels property by 1 on each successful
			// arrival.
			bkAnalyticsComplexEvent.RegisterPersonData(PersonProperty.TotalTravels, 1, MixPanelPeopleActionType.add);
			BKAnalyticsManager.SendPeopleUpdate(bkAnalyticsComplexEvent);
		}
		#endregion
	}
}
