using BoardKings.Game.Commands;
using BoardKings.GameSettings.Commands;
using BoardKings.GameSettings.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Settings;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;

namespace BoardKings.Game.Configuration
{
	// The settings (the side panel's settings content: music, sounds, notifications, help, community, credits; the visitor
	// notifications choice goes to the server when the side panel closes), the local reminders scheduled when the game goes
	// to the background, and rating the app (the stars popup that a building's upgrade answer asks for, then the thanks popup
	// that opens the store, or the sorry popup that opens the support mail).
	public partial class BKGameContext
	{
		partial void BindSettings()
		{
			commandBinder.Bind<UpdateServerSettingsSignal>().To<UpdateServerSettingsCommand>();
			commandBinder.Bind<ApplicationPauseSignal>().To<SetupLocalNotificationsCommand>();

			mediationBinder.Bind<SettingsPanelView>().To<SettingsPanelMediator>();
			mediationBinder.Bind<PopupCreditsView>().To<PopupCreditsMediator>();
			mediationBinder.Bind<PopupRateUsStarsView>().To<PopupRateUsStarsMediator>();
			mediationBinder.Bind<PopupRateUsThanksView>().To<PopupRateUsThanksMediator>();
			mediationBinder.Bind<PopupRateUsSorryView>().To<PopupRateUsSorryMediator>();
		}
	}
}
