/*
 * Carries show (true) or hide (false) for the timers panel; the mediator both listens to it and
 * dispatches false to close.
 */
using strange.extensions.signal.impl;

namespace BoardKings.FreeEconomyTimersPanel.Signals
{
	public class FreeEconomyTimersPanelVisibilityChangingSignal : Signal<bool>
	{
	}
}
