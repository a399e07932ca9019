using BoardKings.Cutscenes.Signals;
using BoardKings.Dice.Commands;
using BoardKings.Dice.Signals;
using BoardKings.Effects;
using BoardKings.GUI;
using BoardKings.GUI.MainMenu.Signals;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.Signals;
using BoardKings.Gatcha.Signals;
using BoardKings.HyperPower.Signals;
using BoardKings.Landmarks.Signals;
using BoardKings.MissionPanel.Signals;
using BoardKings.PartyMode.Signals;
using BoardKings.Player.Signals;
using BoardKings.Services;

namespace BoardKings.Game.Configuration
{
	// The main HUD and the roll: the main panel, whose engage button throws the dice, and what it shows and listens to.
	public partial class BKGameContext
	{
		partial void BindMainPanel()
		{
			injectionBinder.Bind<IEnergyModel>().To<EnergyModel>().ToSingleton();
			injectionBinder.Bind<IHyperPowerService>().To<HyperPowerService>().ToSingleton();
			injectionBinder.Bind<IUIElementAnimationService>().To<UIElementAnimationService>().ToSingleton();

			injectionBinder.Bind<TransitionMovePlayerFinishedSignal>().ToSingleton();
			injectionBinder.Bind<RequestTransitionDiceThrowSignal>().ToSingleton();
			injectionBinder.Bind<StartTransitionDiceFlowSignal>().ToSingleton();
			injectionBinder.Bind<UnJailPlayerToHomeSignal>().ToSingleton();
			injectionBinder.Bind<ToggleAdminPanelSignal>().ToSingleton();
			injectionBinder.Bind<ShowMainMenuSignal>().ToSingleton();
			injectionBinder.Bind<OpenMissionPanelSignal>().ToSingleton();
			injectionBinder.Bind<OpenLandmarkBarSignal>().ToSingleton();
			injectionBinder.Bind<LandmarksButtonUnlockedSignal>().ToSingleton();
			injectionBinder.Bind<GatchaFullyShownSignal>().ToSingleton();
			injectionBinder.Bind<GatchaFullyHiddenSignal>().ToSingleton();
			injectionBinder.Bind<HyperPowerStartSignal>().ToSingleton();
			injectionBinder.Bind<CutsceneHasStartPlayingSignal>().ToSingleton();
			injectionBinder.Bind<CutsceneHasEndedSignal>().ToSingleton();
			injectionBinder.Bind<PartyAboutToStartSignal>().ToSingleton();
			injectionBinder.Bind<PartyEndedSignal>().ToSingleton();

			commandBinder.Bind<RequestThrowDiceSignal>().To<RequestDiceThrowCommand>();

			mediationBinder.Bind<MainPanelView>().To<MainPanelMediator>();
			mediationBinder.Bind<DiceSummaryView>().To<DiceSummaryMediator>();
		}
	}
}
