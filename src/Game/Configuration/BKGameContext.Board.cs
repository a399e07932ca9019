using BoardKings.Board.Commands;
using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using BoardKings.Building.Commands;
using BoardKings.Building.Signals;
using BoardKings.Cards.Deck;
using BoardKings.EngageButton;
using BoardKings.GUI.BuildingInfoPanel;
using BoardKings.Multipliers;
using BoardKings.Player.Commands;
using BoardKings.Player.Signals;
using BoardKings.Police;
using BoardKings.ProgressBar;
using BoardKings.ProgressionMap;
using BoardKings.Quests;

namespace BoardKings.Game.Configuration
{
	// The board: building it, moving on it, its buildings and the views on it.
	public partial class BKGameContext
	{
		partial void BindBoard()
		{
			injectionBinder.Bind<IQuestModel>().To<QuestModel>().ToSingleton();
			injectionBinder.Bind<IBoardBuilderService>().To<BoardBuilderService>().ToSingleton();
			injectionBinder.Bind<BoardInitializedSignal>().ToSingleton();
			injectionBinder.Bind<BoardCreationFinishedSignal>().ToSingleton();
			injectionBinder.Bind<PlayPreExpandAnimationSignal>().ToSingleton();
			injectionBinder.Bind<PlayPostExpandAnimationSignal>().ToSingleton();
			injectionBinder.Bind<BoardExpandAnimationsFinishedSignal>().ToSingleton();

			commandBinder.Bind<BoardDataLoadedSignal>().To<BuildRectangularBoardCommand>();
			commandBinder.Bind<PlayerSteppedSignal>().To<PlayerSteppedCommand>();
			commandBinder.Bind<MovePlayerFinishedSignal>().To<MovePlayerFinishedCommand>();
			commandBinder.Bind<ResponseBuildingUpgradeSuccessSignal>().To<ResponseBuildingUpgradeSuccessCommand>();

			mediationBinder.Bind<EngageButtonView>().To<EngageButtonMediator>();
			mediationBinder.Bind<BuildingInfoView>().To<BuildingInfoMediator>();
			mediationBinder.Bind<PoliceManagerView>().To<PoliceManagerMediator>();
			mediationBinder.Bind<ProgressBarView>().To<ProgressBarMediator>();
			mediationBinder.Bind<ProgressionMapView>().To<ProgressionMapMediator>();
			mediationBinder.Bind<MultiplierPanelView>().To<MultiplierPanelMediator>();
			mediationBinder.Bind<CardDeckView>().To<CardDeckMediator>();
		}
	}
}
