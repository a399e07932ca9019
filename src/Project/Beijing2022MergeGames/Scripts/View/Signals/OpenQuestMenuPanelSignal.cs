/*
 * Parameterless strange signal. The quest menu mediator listens to it to open the panel.
 */
using strange.extensions.signal.impl;

public class OpenQuestMenuPanelSignal : Signal
{

}
