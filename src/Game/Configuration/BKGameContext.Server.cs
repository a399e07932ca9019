using BoardKings.Game.Commands;
using BoardKings.Game.Signals;
using BoardKings.Player;

namespace BoardKings.Game.Configuration
{
	// The login path's services and the server's signals.
	public partial class BKGameContext
	{
		partial void BindServer()
		{
			injectionBinder.Bind<ILocalPlayerService>().To<LocalPlayerService>().ToSingleton();
			injectionBinder.Bind<ResponseLoginSuccessSignal>().ToSingleton();
			commandBinder.Bind<FullStateUpdateSignal>().To<FullStateUpdateCommand>();
		}
	}
}
