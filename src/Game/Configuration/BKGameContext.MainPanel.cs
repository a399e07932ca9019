using Assets.Scripts.GUI;
using BoardKings.Dice.Commands;
using BoardKings.Dice.Signals;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.Signals;

namespace BoardKings.Game.Configuration
{
	// The main HUD and the roll: the main panel, whose engage button throws the dice.
	public partial class BKGameContext
	{
		partial void BindMainPanel()
		{
			// what the main panel's buttons ask for (the admin panel, the quest menu)
			injectionBinder.Bind<ToggleAdminPanelSignal>().ToSingleton();

			commandBinder.Bind<RequestThrowDiceSignal>().To<RequestDiceThrowCommand>();

			mediationBinder.Bind<MainPanelView>().To<MainPanelMediator>();
		}
	}
}
