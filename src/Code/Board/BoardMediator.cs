using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using strange.extensions.mediation.impl;

namespace BoardKings.Board
{
	// The board in the scene: when the board's data is initialized (at login, after an expansion, on arrival at another board),
	// the board builder lays its path tiles and building tiles into the view, then the board's creation has finished.
	public class BoardMediator : Mediator
	{
		[Inject]
		public BoardView MediatedBoardView { get; private set; }

		[Inject]
		public IBoardBuilderService BoardBuilderService { get; private set; }

		[Inject]
		public BoardInitializedSignal BoardInitializedSignal { get; private set; }

		[Inject]
		public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

		public override void OnRegister()
		{
			BoardBuilderService.Initialize(MediatedBoardView);
			BoardInitializedSignal.AddListener(OnBoardInitialized);
		}

		public override void OnRemove()
		{
			BoardInitializedSignal.RemoveListener(OnBoardInitialized);
		}

		private void OnBoardInitialized(BoardInitializationType initializationType)
		{
			BoardBuilderService.CreatePathTiles();
			BoardBuilderService.CreateBuildingTiles();
			BoardBuilderService.CalibrateBoardPositionAndSize();
			BoardBuilderService.CreateGoTileAnimationsObject();
			BoardBuilderService.CreatePiggybankTileAnimationsObject();
			BoardCreationFinishedSignal.Dispatch();
		}
	}
}
