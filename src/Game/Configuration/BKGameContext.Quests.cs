using BoardKings.DependencyBunnies;
using BoardKings.Quests;
using BoardKings.Quests.Commands;
using BoardKings.Quests.Signals;

namespace BoardKings.Game.Configuration
{
	// The board's quests and the mayor's story.
	public partial class BKGameContext
	{
		partial void BindQuests()
		{
			injectionBinder.Bind<ShowBunnysPointingToQuestSignal>().ToSingleton();
			commandBinder.Bind<CleanQuestsSignal>().To<CleanQuestsCommand>();
			commandBinder.Bind<ResponseLandingQuestPurchaseSuccessSignal>().To<ResponseLandingQuestPurchaseSuccessCommand>();
			commandBinder.Bind<SendPoliceQuestAnalyticSignal>().To<SendPoliceQuestAnalyticCommand>();
			mediationBinder.Bind<BuildingQuestView>().To<BuildingQuestViewMediator>();
			mediationBinder.Bind<CanAlmostAffordBuildingQuestView>().To<CanAlmostAffordBuildingQuestMediator>();
			mediationBinder.Bind<QuickExpansionQuestView>().To<QuickExpansionQuestMediator>();
			mediationBinder.Bind<MayorChatBrickStoryView>().To<MayorChatBrickStoryMediator>();
			// DependencyBuildingQuestView → DependencyBuildingQuestMediator joins here when their files come into the build
		}
	}
}
