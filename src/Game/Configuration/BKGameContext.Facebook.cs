using BoardKings.GUI.FacebookRewardsComponent;
using BoardKings.GUI.Popup;
using BoardKings.Twitter.Popup;

namespace BoardKings.Game.Configuration
{
	// Connecting to Facebook (the connect offer with its rewards; no sign-in here: the player stays a guest) and sharing on Twitter.
	public partial class BKGameContext
	{
		partial void BindFacebook()
		{
			mediationBinder.Bind<PopupFacebookConnectView>().To<PopupFacebookConnectMediator>();
			mediationBinder.Bind<PopupFacebookConnectSuccessView>().To<PopupFacebookConnectSuccessMediator>();
			mediationBinder.Bind<PopupCantConnectFacebookView>().To<PopupCantConnectFacebookMediator>();
			mediationBinder.Bind<FacebookRewardsComponentView>().To<FacebookRewardsComponentMediator>();
			mediationBinder.Bind<TwitterPopupView>().To<TwitterPopupMediator>();
		}
	}
}
