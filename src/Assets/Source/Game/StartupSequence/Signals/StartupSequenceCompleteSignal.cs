/*
 * Parameterless signal dispatched by StartupSequenceCompleteCommand once startup finishes.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Game.StartupSequence.Signals
{
	public class StartupSequenceCompleteSignal : Signal{
		public StartupSequenceCompleteSignal():
			base() {
		}
	}
}
