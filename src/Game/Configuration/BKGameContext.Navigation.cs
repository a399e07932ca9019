using BoardKings.GUI;
using BoardKings.GUI.MainButton;
using BoardKings.GUI.MainMenu;
using BoardKings.Navigation;
using BoardKings.Services;

namespace BoardKings.Game.Configuration
{
	// Navigating the HUD: the main menu button opens the side panel's main menu (and turns into its close and back button),
	// whose buttons open the leaderboard, news, shop, quests, inventory, invite and settings; the background that highlights
	// a view above the others. The bottom panel (BottomPanelMediator: the inventory, landmarks and missions bar) waits for the
	// landmark service and the landmark and mission panels' signals. The navigation service: where a promotion's or the navigation
	// offer's button (NavigationButtonView, shown with the offer that the login's promotions give) leads: a shop section, a panel,
	// a popup, a purchase, a URL.
	public partial class BKGameContext
	{
		partial void BindNavigation()
		{
			injectionBinder.Bind<INavigationService>().To<NavigationService>().ToSingleton();
			injectionBinder.Bind<NavigationOfferSetupSignal>().ToSingleton();
			injectionBinder.Bind<IImageProvider>().To<ImageProvider>().ToSingleton();
			mediationBinder.Bind<NavigationButtonView>().To<NavigationButtonMediator>();

			mediationBinder.Bind<MainMenuButtonView>().To<MainMenuButtonMediator>();
			mediationBinder.Bind<MainMenuPanelView>().To<MainMenuPanelMediator>();
			mediationBinder.Bind<HighlightBackgroundView>().To<HighlightBackgroundMediator>();
		}
	}
}
