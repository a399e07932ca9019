/*
 * Registers the server-facing services, the response signals of login, attack rolls, board travel
 * and jail fines, and the connection popups. The server mediator and local player service are
 * single shared instances. Full state updates run as a command on each dispatch.
 */
using BoardKings.Dice.Signals;
using BoardKings.Game.Commands;
using BoardKings.Game.Communication;
using BoardKings.Game.Signals;
using BoardKings.GUI.Popup;
using BoardKings.Mingleboard.Signals;
using BoardKings.Player;
using BoardKings.Police.Communication;

namespace BoardKings.Game.Configuration
{
	// The login path's services, the server's signals and the connection's popups.
	public partial class BKGameContext
	{
		partial void BindServer()
		{
			// One GameServerMediatorService answers both the game server interface and the
			// collectibles server interface, so requests through either reach the same object.
			injectionBinder.Bind<IGameServerMediatorService>().Bind<BoardKings.StickerSystem.Communication.ICollectiblesServerMediatorService>().To<GameServerMediatorService>().ToSingleton();
			injectionBinder.Bind<ILocalPlayerService>().To<LocalPlayerService>().ToSingleton();
			// Response signals are singletons, so a result dispatched once reaches every listener
			// injected with that signal.
			injectionBinder.Bind<ResponseLoginSuccessSignal>().ToSingleton();
			injectionBinder.Bind<ResponseAttackDiceThrowSuccessSignal>().ToSingleton();
			injectionBinder.Bind<ResponseGoToBoardSuccessSignal>().ToSingleton();
			injectionBinder.Bind<ResponseGoToBoardFailedSignal>().ToSingleton();
			injectionBinder.Bind<ResponsePayJailFineSuccessSignal>().ToSingleton();
			injectionBinder.Bind<ResponsePayJailFineFailedSignal>().ToSingleton();
			// Unlike the response signals above, FullStateUpdateSignal is bound to a command, so
			// each dispatch runs FullStateUpdateCommand.
			commandBinder.Bind<FullStateUpdateSignal>().To<FullStateUpdateCommand>();
			// the connection's popups (no connection, time out, maintenance, outdated client)
			mediationBinder.Bind<PopupNoConnectionView>().To<PopupNoConnectionMediator>();
			// Each connection popup view gets its own mediator when it appears.
			mediationBinder.Bind<PopupConnectionTimeOutView>().To<PopupConnectionTimeOutMediator>();
			mediationBinder.Bind<PopupMaintenanceModeView>().To<PopupMaintenanceModeMediator>();
			mediationBinder.Bind<PopupBreakingChangesView>().To<PopupBreakingChangesMediator>();
		}
	}
}
