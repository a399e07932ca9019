/*
 * Registers the board builder service and crane loader as single shared instances, and gives each
 * building info view its own mediator when it appears.
 */
using BoardKings.Board.Services;
using BoardKings.Building.BuildingLoader;
using BoardKings.GUI.BuildingInfoPanel;

namespace BoardKings.Game.Configuration
{
	// The board's builder and the building info panel.
	public partial class BKGameContext
	{
		partial void BindBoardBuilder()
		{
			injectionBinder.Bind<IBoardBuilderService>().To<BoardBuilderService>().ToSingleton();
			injectionBinder.Bind<ICraneLoader>().To<CraneLoader>().ToSingleton();
			mediationBinder.Bind<BuildingInfoView>().To<BuildingInfoMediator>();
		}
	}
}
