using BoardKings.GUI.TrainPanel;
using BoardKings.Mingleboard.Commands;
using BoardKings.Mingleboard.Signals;
using BoardKings.TrainSystem;

namespace BoardKings.Game.Configuration
{
	// Travel by train to other players' boards.
	public partial class BKGameContext
	{
		partial void BindTrain()
		{
			injectionBinder.Bind<ITrainSystemService>().To<TrainSystemService>().ToSingleton();
			commandBinder.Bind<RequestGoToBoardSignal>().To<RequestGoToBoardCommand>();
			commandBinder.Bind<ResponseGoToBoardSuccessSignal>().To<ResponseGoToBoardSuccessCommand>();
			mediationBinder.Bind<TrainUIPanelView>().To<TrainUIPanelMediator>();
			mediationBinder.Bind<TrainNoConnectionsView>().To<TrainNoConnectionsMediator>();
			mediationBinder.Bind<TrainSystemView>().To<TrainSystemMediator>();
			mediationBinder.Bind<BoardKings.Mingleboard.DoubleRoundsView>().To<BoardKings.Mingleboard.DoubleRoundsMediator>();
			mediationBinder.Bind<BoardKings.Board.BadBloodView>().To<BoardKings.Board.BadBloodMediator>();
		}
	}
}
