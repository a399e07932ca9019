using BoardKings.GUI.AdminPanel;
using BoardKings.GUI.AdminPanel.Commands;
using BoardKings.GUI.AdminPanel.Signals;

namespace BoardKings.Game.Configuration
{
	// The admin (cheat) panel: the main panel's secret button toggles it unless FeatureFlagsModel.NoAdmin (MainPanelMediator);
	// its proxy holds the sub-panels: the next throw's dice, the player's resources (set through the server), time speed,
	// the camera, a rewarded video, a simulated news item, the startup command to fail, misc.
	// Not bound: ThemeAdminPanelMediator (ThemeChangeSignal has no listener), StickerBookAdminPanelMediator (its view is not in the admin proxy),
	// FacebookFailSimulatorPanelMediator (nothing reads IFacebookOverrideModel), TrialBundleUpdatePanelMediator (its bundle signals have no listener),
	// MissionQuestAdminPanelMediator (its view is not in the admin proxy).
	public partial class BKGameContext
	{
		partial void BindAdmin()
		{
			injectionBinder.Bind<ResponseSetResourcesSignal>().ToSingleton();
			commandBinder.Bind<RequestSetResourcesSignal>().To<AddPlayerResourcesCommand>();

			mediationBinder.Bind<AdminPanelView>().To<AdminPanelMediator>();
			mediationBinder.Bind<DicePanelView>().To<DicePanelMediator>();
			mediationBinder.Bind<CoinsAdminPanelView>().To<CoinsAdminPanelMediator>();
			mediationBinder.Bind<TimeSpeedPanelView>().To<TimeSpeedPanelMediator>();
			mediationBinder.Bind<RotateCameraPanelView>().To<RotateCameraPanelMediator>();
			mediationBinder.Bind<RewardVideoAdminPanelView>().To<RewardVideoAdminPanelMediator>();
			mediationBinder.Bind<NewsSimulatorPanelView>().To<NewsSimulatorPanelMediator>();
			mediationBinder.Bind<LoadingCrasherView>().To<LoadingCrasherMediator>();
			mediationBinder.Bind<AdminMiscPanelView>().To<AdminMiscPanelMediator>();
		}
	}
}
