using BoardKings.Board;
using BoardKings.Cards.Signals;
using BoardKings.GUI.ChooseAvatarPanel;
using BoardKings.Tutorial;
using BoardKings.Tutorial.Commands;
using BoardKings.Tutorial.Effects;
using BoardKings.Tutorial.Server.Realtime;
using BoardKings.Tutorial.Signals;

namespace BoardKings.Game.Configuration
{
	// The first-time tutorial: its steps in the order of the mock server's baked answers (TutorialResponsesGenerator's cash sequence), its effects and
	// boxes, and its avatar choice.
	public partial class BKGameContext
	{
		partial void BindTutorial()
		{
			injectionBinder.Bind<TutorialContext>().ToSingleton();
			injectionBinder.Bind<ITutorialEventProvider>().To<TutorialEventProvider>().ToSingleton();
			injectionBinder.Bind<CardDismissedSignal>().ToSingleton();
			commandBinder.Bind<StartTutorialSignal>()
				.To<StartTutorialCommand>()
				.To<TutorialChooseAvatarCommand>()
				.To<TutorialFirstRollCommand>()
				.To<TutorialShowFirstQuest>()
				.To<TutorialBuyFirstQuestCommand>()
				.To<TutorialWaitForPoliceQuestCommand>()
				.To<TutorialWaitForTrainQuestCommand>()
				.To<TutorialFirstVisitorCommand>()
				.To<TutorialTakeBackFromVisitorCommand>()
				.To<TutorialGenerateCopCommand>()
				.To<TutorialFirstRemoteVisitCommand>()
				.To<TutorialBuildTownHallCommand>()
				.To<TutorialGetPiggyBankCommand>()
				.To<TutorialSecondVisitorCommand>()
				.To<TutorialCollectJailFineCommand>()
				.To<TutorialExpandBoardCommand>()
				.To<TutorialSecondRemoteVisitCommand>()
				.To<TutorialStealCommand>()
				.To<TutorialGetCardCommand>()
				.To<TutorialCompletedCommand>()
				.InSequence()
				.Once();
			mediationBinder.Bind<TutorialEffectsManagerView>().To<TutorialEffectsManagerMediator>();
			mediationBinder.Bind<TutorialBoxView>().To<TutorialBoxMediator>();
			mediationBinder.Bind<ChooseAvatarPanelView>().To<ChooseAvatarPanelMediator>();
		}
	}
}
