/*
 * Signal that carries the main menu button's active state on each click.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.MainButton.Signals {
	public class MainMenuButtonClickedSignal : Signal<MainMenuButtonStateType> { }
}
