/*
 * Registers the board's bindings: shared signals and services injected by type, commands run when
 * their signal is dispatched, and mediators attached to views. Building the board starts when
 * BoardDataLoadedSignal runs BuildRectangularBoardCommand. Player steps and building upgrades
 * follow the same signal-to-command pattern. The path tile stack manager is not created by the
 * binder; it is the component already placed under Root.
 */
using BoardKings.Board;
using BoardKings.Board.Commands;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.Commands;
using BoardKings.Building.Signals;
using BoardKings.Cards;
using BoardKings.Cards.Commands;
using BoardKings.Cards.Deck;
using BoardKings.Cards.Signals;
using BoardKings.EngageButton;
using BoardKings.Game.Signals;
using BoardKings.GameCamera;
using BoardKings.LevelUp.Signals;
using BoardKings.Multipliers;
using BoardKings.Path;
using BoardKings.Player;
using BoardKings.Player.Commands;
using BoardKings.Player.Signals;
using BoardKings.Police;
using BoardKings.ProgressBar;
using BoardKings.ProgressionMap;

namespace BoardKings.Game.Configuration
{
	// The board: building it, moving on it, its buildings and the views on it.
	public partial class BKGameContext
	{
		partial void BindBoard()
		{
			// Lifecycle signals for creating and expanding the board are singletons, so a dispatch
			// from one class reaches every listener added elsewhere.
			injectionBinder.Bind<BoardInitializedSignal>().ToSingleton();
			injectionBinder.Bind<BoardCreationFinishedSignal>().ToSingleton();
			injectionBinder.Bind<PlayPreExpandAnimationSignal>().ToSingleton();
			injectionBinder.Bind<PlayPostExpandAnimationSignal>().ToSingleton();
			injectionBinder.Bind<BoardExpandAnimationsFinishedSignal>().ToSingleton();
			// ToValue binds whatever PathTileStackManager is found under Root, inactive children
			// included, at the moment bindings are mapped; if none is found, the binding holds
			// null.
			injectionBinder.Bind<IPathTileStackManager>().ToValue(Root.GetComponentInChildren<PathTileStackManager>(true));
			// ToSingleton on a concrete type means the binder creates one ProgressionMapProvider
			// and gives it to every injection of the interface.
			injectionBinder.Bind<IProgressionMapProvider>().To<ProgressionMapProvider>().ToSingleton();
			injectionBinder.Bind<PlayerIncomeChangedSignal>().ToSingleton();
			injectionBinder.Bind<PlayerResourcesVisualUpdateSignal>().ToSingleton();
			injectionBinder.Bind<LevelUpSignal>().ToSingleton();
			injectionBinder.Bind<BuildingGraphicChangedSignal>().ToSingleton();
			injectionBinder.Bind<UpgradeAnimationStartedSignal>().ToSingleton();
			injectionBinder.Bind<QuickRecoveryActivatedSignal>().ToSingleton();
			// This name and ResetCRMTileSignal are written with their full namespaces because
			// those namespaces are not imported above.
			injectionBinder.Bind<BoardKings.GUI.Signals.BackPanelViewPointerUpSignal>().ToSingleton();
			// One BuildingTileController serves every injection of IBuildingTileController.
			injectionBinder.Bind<IBuildingTileController>().To<BuildingTileController>().ToSingleton();
			injectionBinder.Bind<BuildingBonusClaimedSignal>().ToSingleton();
			injectionBinder.Bind<QuickExpansionAvailableSignal>().ToSingleton();
			injectionBinder.Bind<BoardKings.PlayerTrial.Signals.ResetCRMTileSignal>().ToSingleton();

			// Every dispatch of BoardDataLoadedSignal runs BuildRectangularBoardCommand, so
			// loading board data twice builds the board twice.
			commandBinder.Bind<BoardDataLoadedSignal>().To<BuildRectangularBoardCommand>();
			commandBinder.Bind<PlayerSteppedSignal>().To<PlayerSteppedCommand>();
			commandBinder.Bind<MovePlayerFinishedSignal>().To<MovePlayerFinishedCommand>();
			// Upgrades are split into a request command and a success-response command, like dice
			// throws and jail fines in the attack bindings.
			commandBinder.Bind<RequestBuildingUpgradeSignal>().To<RequestBuildingUpgradeCommand>();
			commandBinder.Bind<ResponseBuildingUpgradeSuccessSignal>().To<ResponseBuildingUpgradeSuccessCommand>();

			mediationBinder.Bind<BoardView>().To<BoardMediator>();
			mediationBinder.Bind<GameCameraView>().To<GameCameraMediator>();
			mediationBinder.Bind<BuildingTileView>().To<BuildingTileMediator>();
			mediationBinder.Bind<PlayerView>().To<PlayerViewMediator>();
			mediationBinder.Bind<EngageButtonView>().To<EngageButtonMediator>();
			mediationBinder.Bind<PoliceManagerView>().To<PoliceManagerMediator>();
			mediationBinder.Bind<PoliceView>().To<PoliceMediator>();
			mediationBinder.Bind<ProgressBarView>().To<ProgressBarMediator>();
			mediationBinder.Bind<ProgressionMapView>().To<ProgressionMapMediator>();
			mediationBinder.Bind<MultiplierPanelView>().To<MultiplierPanelMediator>();
			mediationBinder.Bind<BoardKings.GUI.Popup.PopupChargeHelpView>().To<BoardKings.GUI.Popup.PopupChargeHelpMediator>();
			// The deck view gets its mediator here, while the card's flying model, HUD card and
			// Big Bertha views are bound below with the card signals.
			mediationBinder.Bind<CardDeckView>().To<CardDeckMediator>();

			// a card won on the board: its model flies from the deck, the card shows on the HUD and is used when tapped (or after a
			// while); Big Bertha's view waits for IPathTileController (PathTileController needs the sticker book's service)
			injectionBinder.Bind<ShowCardAnimationFinished>().ToSingleton();
			injectionBinder.Bind<ActivateBigBerthaSignal>().ToSingleton();
			// ActivateCardCommand runs on each dispatch of ActivateCardSignal.
			commandBinder.Bind<ActivateCardSignal>().To<ActivateCardCommand>();
			mediationBinder.Bind<CardAnimatedModelView>().To<CardAnimatedModelMediator>();
			mediationBinder.Bind<CardManagerView>().To<CardManagerMediator>();
			mediationBinder.Bind<BigBerthaView>().To<BigBerthaMediator>();
		}
	}
}
