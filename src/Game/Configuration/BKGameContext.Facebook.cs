using BoardKings.GUI.Popup;
using BoardKings.Twitter.Popup;

namespace BoardKings.Game.Configuration
{
	// Connecting to Facebook (no sign-in here: the player stays a guest) and sharing on Twitter.
	public partial class BKGameContext
	{
		partial void BindFacebook()
		{
			mediationBinder.Bind<PopupFacebookConnectView>().To<PopupFacebookConnectMediator>();
			mediationBinder.Bind<PopupFacebookConnectSuccessView>().To<PopupFacebookConnectSuccessMediator>();
			mediationBinder.Bind<PopupCantConnectFacebookView>().To<PopupCantConnectFacebookMediator>();
			mediationBinder.Bind<TwitterPopupView>().To<TwitterPopupMediator>();
		}
	}
}
