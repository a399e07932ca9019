using BoardKings.Board.Services;
using BoardKings.MissonQuest.Service;
using BoardKings.Platformer;
using BoardKings.Platformer.Progression;

namespace BoardKings.Game.Configuration
{
	// The boards' layouts and the platformer worlds.
	public partial class BKGameContext
	{
		partial void BindLayouts()
		{
			injectionBinder.Bind<ILayoutProvider>().To<LayoutProvider>().ToSingleton();
			injectionBinder.Bind<IPlatformerProvider>().To<PlatformerProvider>().ToSingleton();
			injectionBinder.Bind<IPlatformerProgressionProvider>().To<PlatformerProgressionProvider>().ToSingleton();
			injectionBinder.Bind<IMissionQuestService>().To<MissionQuestService>().ToSingleton();
			mediationBinder.Bind<PlatformerWorldView>().To<PlatformerWorldMediator>();
			mediationBinder.Bind<PlatformerProgressionWorldView>().To<PlatformerProgressionWorldMediator>();
			mediationBinder.Bind<BoardKings.LayoutGame.LayoutGameView>().To<BoardKings.LayoutGame.LayoutGameMediator>();
			mediationBinder.Bind<BoardKings.LayoutGame.LayoutGameUIView>().To<BoardKings.LayoutGame.LayoutGameUIMediator>();
			mediationBinder.Bind<BoardKings.GUI.LevelUp.LayoutLevelUpRewardPanelView>().To<BoardKings.GUI.LevelUp.LayoutLevelUpRewardPanelMediator>();
		}
	}
}
