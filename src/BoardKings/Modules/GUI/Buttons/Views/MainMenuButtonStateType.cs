/*
 * States the main menu button can show: menu, close, back or live news.
 */
namespace BoardKings.GUI.MainButton {
	public enum MainMenuButtonStateType {
		MainMenu,
		Close,
		Back,
		LiveNews
	}
}
