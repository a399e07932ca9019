/*
 * Registers the services, models, signals and views behind board layouts, transitions between
 * layouts, platformer worlds, the mission quest, landmarks, the layout game and party mode.
 * Services and models are bound as single shared instances. Signals are bound as singletons, so
 * dispatchers and listeners meet on one object. Each view type is paired with a mediator, created
 * for each such view when it appears.
 */
using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using BoardKings.Dice.Signals;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Service;
using BoardKings.MissonQuest.Signals;
using BoardKings.Platformer;
using BoardKings.Platformer.Progression;
using BoardKings.Player.Signals;
using BoardKings.Services;
using BoardKings.TemporaryResources.Signals;

namespace BoardKings.Game.Configuration
{
	// The boards' layouts and the platformer worlds.
	public partial class BKGameContext
	{
		partial void BindLayouts()
		{
			injectionBinder.Bind<ILayoutProvider>().To<LayoutProvider>().ToSingleton();
			// A singleton signal means one class's dispatch reaches listeners that any other class
			// added to the same instance; the transition and dice-flow signals below rely on this.
			injectionBinder.Bind<ApplyingNewBoardSignal>().ToSingleton();
			injectionBinder.Bind<TransitionBoardHasMovedSignal>().ToSingleton();
			injectionBinder.Bind<TransitionPlayerSteppedSignal>().ToSingleton();
			injectionBinder.Bind<StartTransitionDiceFlowSignal>().ToSingleton();
			injectionBinder.Bind<IPlatformerProvider>().To<PlatformerProvider>().ToSingleton();
			injectionBinder.Bind<IPlatformerProgressionProvider>().To<PlatformerProgressionProvider>().ToSingleton();
			// A single MissionQuestService answers both interfaces. Classes that read through
			// IMissionQuestService and classes that update through IMissionQuestServiceUpdater
			// therefore work on the same state. Binding the two interfaces separately would create
			// two instances whose state could drift apart.
			injectionBinder.Bind<IMissionQuestService>().Bind<IMissionQuestServiceUpdater>().To<MissionQuestService>().ToSingleton();
			injectionBinder.Bind<IPerksTimersModel>().To<PerksTimersModel>().ToSingleton();
			// Same two-key binding for the layout quest: readers and the updater both reach one
			// LayoutQuestService.
			injectionBinder.Bind<BoardKings.Layouts.ILayoutQuestService>().Bind<BoardKings.Layouts.ILayoutQuestServiceUpdater>().To<BoardKings.Layouts.LayoutQuestService>().ToSingleton();
			injectionBinder.Bind<BoardKings.ProgressionMap.UnlockProgressionMapSignal>().ToSingleton();
			injectionBinder.Bind<BoardKings.LayoutTransition.Signals.LayoutLevelUpSignal>().ToSingleton();
			injectionBinder.Bind<MissionQuestShowBarTimerSignal>().ToSingleton();
			injectionBinder.Bind<MissionQuestFlowStartSignal>().ToSingleton();
			injectionBinder.Bind<MissionQuestFlowEndedSignal>().ToSingleton();
			injectionBinder.Bind<MissionQuestEndedSuccessfullySignal>().ToSingleton();
			injectionBinder.Bind<MissionQuestGainedEnergySignal>().ToSingleton();
			// the mission quest: its HUD button and counter open its panel (the PlatformerUI panel of PlatformerLazyLoader) with its wheel
			commandBinder.Bind<MissionQuestOpenPanelSignal>().To<BoardKings.MissonQuest.Commands.MissionQuestOpenPanelCommand>();
			// Each mission quest view type here gets its own mediator instance whenever such a
			// view registers with the context.
			mediationBinder.Bind<BoardKings.GUI.MissionQuest.MissionQuestUIButtonView>().To<BoardKings.GUI.MissionQuest.MissionQuestUIButtonMediator>();
			mediationBinder.Bind<BoardKings.GUI.MissionQuest.MissionQuestCounterView>().To<BoardKings.GUI.MissionQuest.MissionQuestCounterMediator>();
			mediationBinder.Bind<BoardKings.GUI.MissionQuest.MissionQuestPanelView>().To<BoardKings.GUI.MissionQuest.MissionQuestPanelMediator>();
			mediationBinder.Bind<BoardKings.GUI.MissionQuest.MissionQuestWheelView>().To<BoardKings.GUI.MissionQuest.MissionQuestWheelMediator>();
			injectionBinder.Bind<JuiceReceivedSignal>().ToSingleton();
			// The milestone mapper and platformers service are shared by every class that injects
			// them, so they see the same mapping and platformer data.
			injectionBinder.Bind<IMissionQuestMilestoneMapper>().To<MissionQuestMilestoneMapper>().ToSingleton();
			injectionBinder.Bind<IPlatformersService>().To<PlatformersService>().ToSingleton();
			injectionBinder.Bind<BoardKings.LayoutTransition.IAutoPlaceLandmarksService>().To<BoardKings.LayoutTransition.AutoPlaceLandmarksService>().ToSingleton();
			injectionBinder.Bind<BoardKings.Landmarks.Signals.LandmarkLandedSignal>().ToSingleton();
			// The landmark service is one shared instance. The landed, action performed and cap
			// updated signals beside it are singletons, so listeners can follow landmark changes
			// whichever class dispatches them.
			injectionBinder.Bind<BoardKings.Landmarks.ILandmarkService>().To<BoardKings.Landmarks.LandmarkService>().ToSingleton();
			injectionBinder.Bind<BoardKings.Landmarks.Signals.LandmarkActionPerformedSignal>().ToSingleton();
			injectionBinder.Bind<BoardKings.Landmarks.Signals.LandmarksCapUpdatedSignal>().ToSingleton();
			// Platformer world and progression world views each get their own mediator, created
			// when the view appears.
			mediationBinder.Bind<PlatformerWorldView>().To<PlatformerWorldMediator>();
			mediationBinder.Bind<PlatformerProgressionWorldView>().To<PlatformerProgressionWorldMediator>();
			// The layout game service and the big-event service are single instances for all their
			// users. The shadow record and party start and end signals are singletons so any
			// listener can react to them.
			injectionBinder.Bind<BoardKings.LayoutGame.ILayoutGameService>().To<BoardKings.LayoutGame.LayoutGameService>().ToSingleton();
			injectionBinder.Bind<ISomethingBigHappenedService>().To<SomethingBigHappenedService>().ToSingleton();
			injectionBinder.Bind<BoardKings.EffectCamera.ShadowRecordSignal>().ToSingleton();
			injectionBinder.Bind<BoardKings.PartyMode.Signals.PartyAboutToStartSignal>().ToSingleton();
			injectionBinder.Bind<BoardKings.PartyMode.Signals.PartyEndedSignal>().ToSingleton();
			// The layout game's world view, its UI view and the layout level-up reward panel each
			// get a mediator per view instance.
			mediationBinder.Bind<BoardKings.LayoutGame.LayoutGameView>().To<BoardKings.LayoutGame.LayoutGameMediator>();
			mediationBinder.Bind<BoardKings.LayoutGame.LayoutGameUIView>().To<BoardKings.LayoutGame.LayoutGameUIMediator>();
			mediationBinder.Bind<BoardKings.GUI.LevelUp.LayoutLevelUpRewardPanelView>().To<BoardKings.GUI.LevelUp.LayoutLevelUpRewardPanelMediator>();
		}
	}
}
