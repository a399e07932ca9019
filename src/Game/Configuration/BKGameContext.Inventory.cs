using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.Popup;
using BoardKings.GUI.LevelUp;
using BoardKings.GUI.LevelUp.Signals;
using BoardKings.GUI.SelectTheme;
using BoardKings.Themes.Commands;
using BoardKings.Themes.Signals;

namespace BoardKings.Game.Configuration
{
	// The inventory: the panel that shows the themes' avatars and dice (the side menu's collection button opens it) and the
	// appearance change that its close sends (setappearance), whose answer the player, board and inventory models take; the theme
	// selection that the town hall's level-up hands a dependency upgrade's list to (unlocktheme, refreshthemeselection).
	public partial class BKGameContext
	{
		partial void BindInventory()
		{
			injectionBinder.Bind<LevelUpAnimationStartedSignal>().ToSingleton();
			commandBinder.Bind<ResponseChangeAppearanceSuccessSignal>().To<ResponseChangeAppearanceSuccessCommand>();
			mediationBinder.Bind<SimpleInventoryPanelView>().To<SimpleInventoryPanelMediator>();
			// with the vending machine off or locked, the inventory shows the coming soon popup instead
			mediationBinder.Bind<PopupGatchaComingSoonView>().To<PopupGatchaComingSoonMediator>();
			mediationBinder.Bind<TownHallLevelUpPanelView>().To<TownHallLevelUpPanelMediator>();
			mediationBinder.Bind<SelectThemePanelView>().To<SelectThemePanelMediator>();
		}
	}
}
