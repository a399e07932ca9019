using BoardKings.Board;
using BoardKings.Cards.Signals;
using BoardKings.Game.FeatureFlags;
using BoardKings.GUI.ChooseAvatarPanel;
using BoardKings.Tutorial;
using BoardKings.Tutorial.Commands;
using BoardKings.Tutorial.Effects;
using BoardKings.Tutorial.Server.Realtime;
using BoardKings.Tutorial.Signals;
using strange.extensions.command.api;

namespace BoardKings.Game.Configuration
{
	// The first-time tutorial: its steps in the order of the mock server's baked answers (TutorialResponsesGenerator's cash sequence, or its no-cash one), its effects and
	// boxes, and its avatar choice.
	public partial class BKGameContext
	{
		partial void BindTutorial()
		{
			injectionBinder.Bind<TutorialContext>().ToSingleton();
			injectionBinder.Bind<ITutorialEventProvider>().To<TutorialEventProvider>().ToSingleton();
			injectionBinder.Bind<CardDismissedSignal>().ToSingleton();
			// with the feature flag NoCashMode, the mock's no-cash sequence (GenerateNoCashTutorialSequence): a first roll without gains,
			// then the piggy bank from its tile, and no town hall step
			bool noCash = injectionBinder.GetInstance<IFeatureFlagsModel>().NoCash;
			ICommandBinding steps = commandBinder.Bind<StartTutorialSignal>()
				.To<StartTutorialCommand>()
				.To<TutorialChooseAvatarCommand>();
			if (noCash)
				steps.To<TutorialNoGainFirstRollCommand>().To<TutorialGetPiggyBankCommand>();
			else
				steps.To<TutorialFirstRollCommand>();
			steps.To<TutorialShowFirstQuest>()
				.To<TutorialBuyFirstQuestCommand>()
				.To<TutorialWaitForPoliceQuestCommand>()
				.To<TutorialWaitForTrainQuestCommand>()
				.To<TutorialFirstVisitorCommand>()
				.To<TutorialTakeBackFromVisitorCommand>()
				.To<TutorialGenerateCopCommand>()
				.To<TutorialFirstRemoteVisitCommand>();
			if (!noCash)
				steps.To<TutorialBuildTownHallCommand>().To<TutorialGetPiggyBankCommand>();
			steps.To<TutorialSecondVisitorCommand>()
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
