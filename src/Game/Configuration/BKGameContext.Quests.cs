using BoardKings.DependencyBunnies;
using BoardKings.DependencyBunnies.Signals;
using BoardKings.Gatcha.Signals;
using BoardKings.GUI.LevelUp;
using BoardKings.GUI.LevelUp.Signals;
using BoardKings.GUI.QuestMenuPanel;
using BoardKings.LevelUp;
using BoardKings.LevelUp.Signals;
using BoardKings.Police.Signals;
using BoardKings.QuestBunnies;
using BoardKings.Services;
using BoardKings.Quests;
using BoardKings.Quests.Commands;
using BoardKings.Quests.Signals;

namespace BoardKings.Game.Configuration
{
	// The board's quests and the mayor's story; the town hall's level-up (a login's pending perks: the office that the level-up
	// enters and the perk panel, whose choice the mock's selectperk keeps).
	public partial class BKGameContext
	{
		partial void BindQuests()
		{
			injectionBinder.Bind<ShowBunnysPointingToQuestSignal>().ToSingleton();
			injectionBinder.Bind<OpenQuestMenuPanelSignal>().ToSingleton();
			injectionBinder.Bind<MayorChatEndedSignal>().ToSingleton();
			injectionBinder.Bind<StartMayorChatSignal>().ToSingleton();
			injectionBinder.Bind<MayorSpeechStartedSignal>().ToSingleton();
			injectionBinder.Bind<PoliceRefreshOfferSettingsChangedSignal>().ToSingleton();
			injectionBinder.Bind<GatchaFullyHiddenSignal>().ToSingleton();
			commandBinder.Bind<CleanQuestsSignal>().To<CleanQuestsCommand>();
			commandBinder.Bind<ResponseLandingQuestPurchaseSuccessSignal>().To<ResponseLandingQuestPurchaseSuccessCommand>();
			commandBinder.Bind<SendPoliceQuestAnalyticSignal>().To<SendPoliceQuestAnalyticCommand>();
			mediationBinder.Bind<BuildingQuestView>().To<BuildingQuestViewMediator>();
			mediationBinder.Bind<CanAlmostAffordBuildingQuestView>().To<CanAlmostAffordBuildingQuestMediator>();
			mediationBinder.Bind<SaleQuestView>().To<BuildingQuestViewMediator>().ToAbstraction<BuildingQuestView>();
			mediationBinder.Bind<QuickRecoveryBuildingQuestView>().To<BuildingQuestViewMediator>().ToAbstraction<BuildingQuestView>();
			mediationBinder.Bind<QuickExpansionQuestView>().To<QuickExpansionQuestMediator>();
			mediationBinder.Bind<DependencyBuildingQuestView>().To<DependencyBuildingQuestMediator>();
			mediationBinder.Bind<PoliceQuestView>().To<PoliceQuestMediator>();
			mediationBinder.Bind<QuestPanelView>().To<QuestPanelMediator>();
			mediationBinder.Bind<QuestPanelMetaView>().To<QuestPanelMetaMediator>();
			mediationBinder.Bind<QuestMenuPanelView>().To<QuestMenuPanelMediator>();
			mediationBinder.Bind<MayorChatBrickStoryView>().To<MayorChatBrickStoryMediator>();
			mediationBinder.Bind<MayorDependencyBunnyView>().To<MayorDependencyBunnyMediator>();
			mediationBinder.Bind<NewMayorBunnyView>().To<NewMayorBunnyMediator>();
			mediationBinder.Bind<PoliceChiefDependencyBunnyView>().To<PoliceChiefDependencyBunnyMediator>();
			mediationBinder.Bind<QuestBunniesManagerView>().To<QuestBunniesManagerMediator>();
			// the police chief's refresh offer (its bubble over the chief, Quests/PoliceChiefBunnyQuest): buypolicerefreshoffer
			injectionBinder.Bind<PoliceRefreshOfferPurchasedSignal>().ToSingleton();
			mediationBinder.Bind<PoliceBunnyQuestView>().To<PoliceBunnyQuestMediator>();
			// the new mayor's bubble at a layout's end (Quests/NewMayorBunnyQuest): buyquestitems, then layouttransition
			mediationBinder.Bind<LayoutEndQuestView>().To<LayoutEndQuestMediator>();
			injectionBinder.Bind<ITownHallService>().To<TownHallService>().ToSingleton();
			injectionBinder.Bind<IEnergyModel>().To<EnergyModel>().ToSingleton();
			injectionBinder.Bind<UpgradePerkSelectedSignal>().ToSingleton();
			// the chosen perk's answer taken by the client: the rolls' settings, the quests, the board's expansion, new cops, resources
			commandBinder.Bind<UpgradePerkSelectedSignal>().To<BoardKings.LevelUp.Commands.ResponseSelectUpgradePerkCommand>();
			injectionBinder.Bind<BoardKings.Board.IBoardExpansionService>().To<BoardKings.Board.BoardExpansionService>().ToSingleton();
			injectionBinder.Bind<BoardKings.Board.Signals.KickOffInitializeBoardSignal>().ToSingleton();
			injectionBinder.Bind<BoardKings.Building.Signals.UpgradeAnimationCompleteSignal>().ToSingleton();
			injectionBinder.Bind<LevelUpPanelClosedSignal>().ToSingleton();
			mediationBinder.Bind<TownHallControllerView>().To<TownHallControllerMediator>();
			mediationBinder.Bind<LevelUpRewardPanelView>().To<LevelUpRewardPanelMediator>();
		}
	}
}
