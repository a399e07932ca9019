/*
 * Turns quit and continue presses into signal dispatches, through public methods that UI events
 * can call.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Popup
{
	public class PopupExitView : PopupView
	{
		public Signal QuitSignal = new Signal();
		public Signal ContinueSignal = new Signal();

		public void PressedQuit()
		{
			QuitSignal.Dispatch();
		}

		public void PressedContinue()
		{
			ContinueSignal.Dispatch();
		}
	}
}
