using Assets.Scripts.GUI;
using BoardKings.Dice.Commands;
using BoardKings.Dice.Signals;
using BoardKings.EngageButton;
using BoardKings.FreeEconomyTimersPanel;
using BoardKings.FreeEconomyTimersPanel.Signals;
using BoardKings.Game.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.Signals;
using BoardKings.Player.Commands;
using BoardKings.Player.Signals;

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

			// the roll on the transition board between two layouts (its dice come with the layout's transition): the transition
			// manager (TransitionSequenceMediator, still out) answers the request, the dice show and the player walks the transition's tiles
			injectionBinder.Bind<TransitionMovePlayerFinishedSignal>().ToSingleton();
			injectionBinder.Bind<ShowTransitionPlayerMoveSignal>().ToSingleton();
			commandBinder.Bind<RequestTransitionDiceThrowSignal>().To<RequestTransitionDiceThrowCommand>();
			commandBinder.Bind<ResponseTransitionDiceThrowSignal>().To<ResponseTransitionDiceThrowCommand>();
			commandBinder.Bind<StartTransitionDiceFlowSignal>().To<TransitionDiceFlowCommand>();
			commandBinder.Bind<TransitionMovePlayerSignal>().To<TransitionMovePlayerCommand>();

			// the free economy's perk timers (StartPerksTimersCommand starts their service at the startup): the engage button's timer
			// button, the timers panel and the perks popup. The missions' login gives the service its timers (RequestMissionsLoginCommand):
			// the mock's is the mission wheels' timer, which is no free-economy perk, so these views show nothing of it.
			injectionBinder.Bind<FreeEconomyTimersPanelVisibilityChangingSignal>().ToSingleton();
			injectionBinder.Bind<OnPerksAnimationEndedSignal>().ToSingleton();
			injectionBinder.Bind<OnPerksPopupInitializedSignal>().ToSingleton();
			mediationBinder.Bind<FreeEconomyPerksTimerButtonView>().To<FreeEconomyPerksTimerButtonMediator>();
			mediationBinder.Bind<FreeEconomyTimersPanelView>().To<FreeEconomyTimersPanelMediator>();
			mediationBinder.Bind<PopupFreeEconomyPerksView>().To<PopupFreeEconomyPerksMediator>();

			mediationBinder.Bind<MainPanelView>().To<MainPanelMediator>();

			// the roll's multiplier: the engage button's charge button shows it
			mediationBinder.Bind<ChargeButtonView>().To<ChargeButtonMediator>();
		}
	}
}
