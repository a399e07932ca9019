/*
 * Wires train travel between boards. It binds the request to go to a board, separate commands for
 * that request's success and failure responses, the train sequences to a remote board and back to
 * the player's own, and the final arrival on the remote board. It also shares the train panel's
 * signals and pairs the train views with their mediators.
 */
using BoardKings.GUI.Invite.Signals;
using BoardKings.GUI.TrainPanel;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Commands;
using BoardKings.Mingleboard.Signals;
using BoardKings.TrainSystem;
using BoardKings.TrainSystem.Commands;
using BoardKings.TrainSystem.Signals;

namespace BoardKings.Game.Configuration
{
	// Travel by train to other players' boards.
	public partial class BKGameContext
	{
		partial void BindTrain()
		{
			injectionBinder.Bind<ITrainSystemService>().To<TrainSystemService>().ToSingleton();
			injectionBinder.Bind<ShowTrainUISignal>().ToSingleton();
			injectionBinder.Bind<TrainUIPlayerButtonClickedSignal>().ToSingleton();
			injectionBinder.Bind<SelectAttackTargetSignal>().ToSingleton();
			injectionBinder.Bind<GotToRemoteBoardSignal>().ToSingleton();
			injectionBinder.Bind<ForceShowInvitePanelSignal>().ToSingleton();
			// None of these command bindings is InSequence or Once, so each signal runs its own
			// command on every dispatch. The order from request to arrival comes from which
			// signals get dispatched, not from these bindings.
			commandBinder.Bind<RequestGoToBoardSignal>().To<RequestGoToBoardCommand>();
			commandBinder.Bind<ResponseGoToBoardSuccessSignal>().To<ResponseGoToBoardSuccessCommand>();
			commandBinder.Bind<ResponseGoToBoardFailedSignal>().To<ResponseGoToBoardFailedCommand>();
			commandBinder.Bind<StartTravelToRemoteBoardTrainSequenceSignal>().To<StartTravelToRemoteBoardTrainSequenceCommand>();
			commandBinder.Bind<StartTravelBackToOwnBoardTrainSequenceSignal>().To<StartTravelBackToOwnBoardTrainSequenceCommand>();
			commandBinder.Bind<TrainSequenceFinallyArrivedRemoteBoardSignal>().To<TrainSequenceFinallyArrivedRemoteBoardCommand>();
			mediationBinder.Bind<TrainUIPanelView>().To<TrainUIPanelMediator>();
			mediationBinder.Bind<TrainNoConnectionsView>().To<TrainNoConnectionsMediator>();
			mediationBinder.Bind<TrainSystemView>().To<TrainSystemMediator>();
			mediationBinder.Bind<BoardKings.Mingleboard.DoubleRoundsView>().To<BoardKings.Mingleboard.DoubleRoundsMediator>();
			mediationBinder.Bind<BoardKings.Board.BadBloodView>().To<BoardKings.Board.BadBloodMediator>();
		}
	}
}
